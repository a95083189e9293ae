/*
 * Owns the spawned talking item GameObjects, keyed by their Equippable in TalkingItems. It creates
 * them from the prefab named in the item's TalkingItemComponent and destroys them on request.
 * Saving goes through two parallel GUID lists. PreSave fills them from the dictionary, placing an
 * equippable's unique ID and its object's instance ID at the same index. Save writes both lists
 * and Load reads them back. For version 2, PostLoad rebuilds the dictionary pair by pair and then
 * empties the lists. Static helpers scan all talking item game data to translate between script
 * names, GUIDs and components.
 */
using System;
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using Onyx;
using Game.Combat;
using Game.GameData;
using Game;


namespace Game
{
[System.Serializable]
public class TalkingItemManager : SingletonBehavior<TalkingItemManager>, IPersistentData, IPersistentDataJson {
	/// <summary>
	/// Load accepts versions 1 and 2, and Save always writes the version 2 layout.
	/// </summary>
	public const int SaveVersion = 2;
	[System.NonSerialized] private int m_loadVersion = 0;

	public System.Guid GetTypeID()
	{
		return TypeID;
	}
	
	public int GetSaveVersion()
	{
		return SaveVersion;
	}


	public static readonly Guid TypeID = new Guid("cb511650-3802-4a10-8832-9bd1d59021ad");
    
    /// <summary>
    /// Each equippable maps to one spawned object. Dictionary.Add throws if the same equippable is
    /// added twice.
    /// </summary>
    public Dictionary<Equippable, GameObject> TalkingItems = new Dictionary<Equippable, GameObject>();

    public List<Guid> m_serializedTalkingItemEquippables
    {
        get { return m_persistentTalkingItemManager.m_serializedTalkingItemEquippables; }
        set { m_persistentTalkingItemManager.m_serializedTalkingItemEquippables = value; }
    }

    private List<Guid> m_talkingItemObjects
    {
        get { return m_persistentTalkingItemManager.m_talkingItemObjects; }
        set { m_persistentTalkingItemManager.m_talkingItemObjects = value; }
    }

    [HideInInspector] private PersistentData m_persistentTalkingItemManager = new PersistentData();
    [System.Serializable] private class PersistentData
    {
        /// <summary>
        /// NonSerialized keeps both lists out of Unity's serializer, so they reach disk only
        /// through Save. Index i of one list pairs with index i of the other.
        /// </summary>
        [System.NonSerialized] public List<Guid> m_serializedTalkingItemEquippables = new List<Guid>();
        [System.NonSerialized] public List<Guid> m_talkingItemObjects = new List<Guid>();
    }

    //in version 2 -> optimized for less writes to file and saving references
    //and with how persistence assigns guid's (no longer prefab specific)
    //we need to get rid of storing the parent transform
    //everything is parented in root object container pretty much, so should be fine

    public virtual bool ShouldSave()
    {
        return true;
    }

    public virtual void Save(BinaryWriter writer)
    {
        // Binary layout: equippable count, then its GUIDs, then object count, then its GUIDs.
        // LoadVersion2 reads them back in this order.
        PersistentUtils.WriteInt(writer, m_persistentTalkingItemManager.m_serializedTalkingItemEquippables.Count);
        for (int i = 0 ; i < m_persistentTalkingItemManager.m_serializedTalkingItemEquippables.Count ; ++i)
        {
            PersistentUtils.WriteGuid(writer, m_persistentTalkingItemManager.m_serializedTalkingItemEquippables[i]);
        }
        
        PersistentUtils.WriteInt(writer, m_persistentTalkingItemManager.m_talkingItemObjects.Count);
        for (int i = 0 ; i < m_persistentTalkingItemManager.m_talkingItemObjects.Count ; ++i)
        {
            PersistentUtils.WriteGuid(writer, m_persistentTalkingItemManager.m_talkingItemObjects[i]);
        }
    }

    public virtual void SaveJson(System.Text.StringBuilder writer)
    {
        PersistentUtils.WriteJsonArrayBegin(writer, "m_serializedTalkingItemEquippables");
        for (int i = 0 ; i < m_persistentTalkingItemManager.m_serializedTalkingItemEquippables.Count ; ++i)
        {
            // A comma goes before every element except the first. One comma separates the two
            // arrays, and none follows the second.
            if (i != 0)
            {
                PersistentUtils.WriteJsonComma(writer);
            }
            PersistentUtils.WriteJsonArrayValue(writer, m_persistentTalkingItemManager.m_serializedTalkingItemEquippables[i].ToString());
        }
        PersistentUtils.WriteJsonArrayEnd(writer);
        PersistentUtils.WriteJsonComma(writer);

        PersistentUtils.WriteJsonArrayBegin(writer, "m_talkingItemObjects");
        for (int i = 0 ; i < m_persistentTalkingItemManager.m_talkingItemObjects.Count ; ++i)
        {
            if (i != 0)
            {
                PersistentUtils.WriteJsonComma(writer);
            }
            PersistentUtils.WriteJsonArrayValue(writer, m_persistentTalkingItemManager.m_talkingItemObjects[i].ToString());
        }
        PersistentUtils.WriteJsonArrayEnd(writer);        
    }

    public virtual void Load(BinaryReader reader, int version)
    {
        m_loadVersion = version;
        // Registers with the version read from the file. Unknown versions throw before any data is
        // read.
        SaveLoadManager.RegisterIPersistentDataObjectLoaded(this, version);
        switch(m_loadVersion)
        {
            case 2:
            {
                LoadVersion2(reader);
                break;
            }
            case 1:
            {
                LoadVersion1(reader);
                break;
            }
            default:
                throw new System.Exception("Invalid version number " + version + " passed into TalkingItemManager.");
        }
    }

    public virtual void LoadJson(Newtonsoft.Json.JsonTextReader jsonReader)
    {
        // Reads nothing and leaves m_loadVersion unchanged. The object is registered as version 1.
        SaveLoadManager.RegisterIPersistentDataObjectLoaded(this, 1);
    }

    private void LoadVersion2(BinaryReader reader)
    {
        // Both lists are cleared before reading, so a second load does not append to stale
        // entries.
        m_serializedTalkingItemEquippables.Clear();
        int equippablesCount = PersistentUtils.ReadInt(reader);
        for (int i = 0 ; i < equippablesCount ; ++i)
        {
            m_persistentTalkingItemManager.m_serializedTalkingItemEquippables.Add(PersistentUtils.ReadGuid(reader));
        }
        
        m_talkingItemObjects.Clear();
        int objectsCount = PersistentUtils.ReadInt(reader);
        for (int i = 0 ; i < objectsCount ; ++i)
        {
            m_persistentTalkingItemManager.m_talkingItemObjects.Add(PersistentUtils.ReadGuid(reader));
        }        
    }

    private void LoadVersion1(BinaryReader reader)
    {
        // Version 1 saves held whole equippable records, each a version number and a type GUID
        // followed by that type's data. Each record is loaded into a throwaway Equippable only to
        // move the reader past it. No GUID is added, so this list stays empty, and PostLoad
        // rebuilds only for version 2.
        m_serializedTalkingItemEquippables.Clear();
        int equippablesCount = PersistentUtils.ReadInt(reader);
        for (int i = 0 ; i < equippablesCount ; ++i)
        {
            int version = PersistentUtils.ReadInt(reader);
            System.Guid guid = PersistentUtils.ReadGuid(reader);
            Type persistentType = SaveLoadManager.GetObjectTypeForIPersistentGuid(guid);
            Equippable equippable = Activator.CreateInstance(persistentType) as Equippable;
            equippable.Load(reader, version);
        }

        m_talkingItemObjects.Clear();
        int objectsCount = PersistentUtils.ReadInt(reader);
        for (int i = 0 ; i < objectsCount ; ++i)
        {
            m_persistentTalkingItemManager.m_talkingItemObjects.Add(PersistentUtils.ReadGuid(reader));
        }
    }

    protected override void OnyxAwake()
    {
        base.OnyxAwake();
        GameState.OnReset.Subscribe(OnGameStateReset);

    }

    private void OnGameStateReset(GameState.ResetStyle resetStyle)
    {
        // Only references are dropped here. Unlike OnyxDestroy, this does not destroy the objects.
        TalkingItems.Clear();
        m_serializedTalkingItemEquippables.Clear();
        m_talkingItemObjects.Clear();
    }

    public TalkingItem AddTalkingItem(Equippable equippable, TalkingItemComponent gameData)
    { 
        // Returns null when the prefab name is empty or the prefab fails to load. Otherwise the
        // new object is already recorded in TalkingItems.
        return CreateTalkingItemObject(equippable, gameData);
    }

    public void DestroyTalkingItem(Equippable equippable)
    {
        GameObject target = null;
        // Does nothing for an equippable that is not tracked. A tracked object is destroyed
        // immediately and then removed.
        if(TalkingItems.TryGetValue(equippable, out target))
        {
            ResourceManager.DestroyGameObjectImmediate(target);
            TalkingItems.Remove(equippable);
        }
    }

    public GameObject GetTalkingItemObject(Equippable equippable)
    {
        GameObject ret = null;
        TalkingItems.TryGetValue(equippable, out ret);
        return ret;
    }

    public GameObject GetTalkingItemEquippedBy(GameObject character)
    {
        // Linear scan that returns the first item whose EquippedOwner is the character, or null.
        // Dictionary order is not defined, so with several matches the choice is arbitrary.
        foreach(var weapon in TalkingItems.Keys)
        {
            if(weapon.EquippedOwner == character)
            {
                return TalkingItems[weapon];
            }
        }

        return null;
    }

    protected override void OnyxDestroy()
    {
        base.OnyxDestroy();
        // Destroys every tracked object, using the non-immediate DestroyGameObject, before
        // unsubscribing from resets.
        foreach(GameObject talkObject in TalkingItems.Values)
        {
            ResourceManager.DestroyGameObject(talkObject);
        }
        TalkingItems.Clear();
        GameState.OnReset.Unsubscribe(OnGameStateReset);

    }

    private TalkingItem CreateTalkingItemObject(Equippable equippable, TalkingItemComponent gameData)
    {
        // An empty prefab name returns null without touching the dictionary.
        if(string.IsNullOrEmpty(gameData.TalkingItemPrefab))
        {
            //empty string, no prefab to actually equip
            return null;
        }

        GameObject newTalking = ResourceManager.LoadAsset(gameData.TalkingItemPrefab, AssetBundleHint.Items, true, RootObjectContainer.ContainerType.LocalScene) as GameObject;
        
        if(newTalking == null)
        {
            return null;
        }


        // New objects sit under the cross-scene root container at zero local position, matching
        // where PostLoad and TalkingItem.NotifyUnequipped place them.
        RootObjectContainer.GetRootObjectContainer(RootObjectContainer.ContainerType.CrossScene).ParentGameObjectToRootContainer(newTalking);
        
        newTalking.transform.localPosition = Vector3.zero;
        // The TalkingItem component is added when the prefab lacks one, then bound to this
        // equippable and its game data.
        var talkingItem = ResourceManager.GetOrAddComponent<TalkingItem>(newTalking);
        if(talkingItem)
        {
            talkingItem.Initialize(equippable, gameData);
        }

        InstanceID instanceID = ResourceManager.GetOrAddComponent<InstanceID>(newTalking);
        if(instanceID)
        {
            // Stamping the game data's TalkingItemGuid gives the object a known ID, which PreSave
            // reads back with GetObjectID.
            InstanceID.AssignGUID(instanceID, gameData.TalkingItemGuid);
        }


        // Throws if this equippable already has an object.
        TalkingItems.Add(equippable, newTalking);
        return newTalking.GetComponent<TalkingItem>();
        
    }

    public void PreSave()
    {
        // Rebuilt from scratch on each save, so the lists always mirror the dictionary at save
        // time.
        m_serializedTalkingItemEquippables.Clear();
        m_talkingItemObjects.Clear();
        
        foreach (var kvp in TalkingItems)
        {
            m_serializedTalkingItemEquippables.Add(kvp.Key.GetUniqueID());
            m_talkingItemObjects.Add(InstanceID.GetObjectID(kvp.Value));
        }
    }

    public void PostLoad()
    {
        if(m_loadVersion == 2)
        {
            //is version 2
            //assigns references to the objects if they are in the scene already or magically appeared (saved)
            int itemsCount = m_serializedTalkingItemEquippables.Count;
            // Mismatched lengths cannot be paired. The method logs an error and returns, which
            // leaves both lists uncleared.
            if(itemsCount != m_talkingItemObjects.Count)
            {
                Debug.LogError("Count mismatch between equippables and item objects");
                return;
            }
            else
            {
                for(int i = 0; i < itemsCount; i++)
                {
                    var gameObj = InstanceID.GetObjectByID(m_talkingItemObjects[i]);
                    var equip = OnyxObject.FindObjectByID(m_serializedTalkingItemEquippables[i]) as Equippable;
                    // A saved object whose equippable no longer exists is destroyed and skipped.
                    if(equip == null)
                    {
                        ResourceManager.DestroyGameObject(gameObj);
                        continue;
                    }

                    if(gameObj == null)
                    {
                    	// When the saved object ID is not found, the code tries the ID from the
                    	// item's game data. If that also finds nothing, AddTalkingItem spawns a
                    	// fresh object and adds it to the dictionary itself, so continue skips the
                    	// Add below.
                    	var talkingItemComponent = equip.EquippableGameData.GetComponent<TalkingItemComponent>();
		                
                        if(talkingItemComponent != null)
                        {
                            // new Guid throws FormatException when ItemGuidString is not a valid
                            // GUID.
                            gameObj = InstanceID.GetObjectByID(new System.Guid(talkingItemComponent.ItemGuidString));
                            if(gameObj == null)
                            {
                                //doesn't exist in the scene?
                                equip.TalkingItem = AddTalkingItem(equip, talkingItemComponent);
                                // Null when the prefab is empty or fails to load.
                                if (equip.TalkingItem != null)
                                {
                                    equip.TalkingItem.Item = equip;
                                }
                                continue;
                            }
                        }
                    }
                    // The found object is re-registered and moved back under the cross-scene root
                    // at zero local position.
                    TalkingItems.Add(equip, gameObj);
                    gameObj.transform.parent = RootObjectContainer.GetRootObjectContainer(RootObjectContainer.ContainerType.CrossScene).transform;
                    gameObj.transform.localPosition = Vector3.zero;
                }
            }



            // Cleared once the dictionary is rebuilt. PreSave fills the lists again before the
            // next save.
            m_serializedTalkingItemEquippables.Clear();
            m_talkingItemObjects.Clear();
        }
    }

    public static void GetTalkingItemNames(List<string> buffer)
    {

        // Appends one script name per talking item in lookup order, without clearing the buffer
        // first.
        var allUniqueItemsGameData = CustomGameDataLookup.GetAllTalkingItems();
        for(int i = 0; i < allUniqueItemsGameData.Count; i++)
        {
            var item = allUniqueItemsGameData[i].GetComponent<TalkingItemComponent>();
            buffer.Add(item.ScriptName);
        }
    }

    public static void GetTalkingItemGuids(List<Guid> buffer)
    {
        // Appends GUIDs in the same order as GetTalkingItemNames, so index i of both buffers
        // describes the same item.
        var allUniqueItemsGameData = CustomGameDataLookup.GetAllTalkingItems();
        for(int i = 0; i < allUniqueItemsGameData.Count; i++)
        {
            var item = allUniqueItemsGameData[i].GetComponent<TalkingItemComponent>();
            buffer.Add(item.TalkingItemGuid);
        }
    }

    public static TalkingItemComponent Parse(string name)
    {
        var allUniqueItemsGameData = CustomGameDataLookup.GetAllTalkingItems();
        for(int i = 0; i < allUniqueItemsGameData.Count; i++)
        {
            var item = allUniqueItemsGameData[i].GetComponent<TalkingItemComponent>();
            // Exact, case-sensitive string match. The first match wins, and null is returned when
            // none matches.
            if(item.ScriptName == name)
            {
                return item;
            }
        }

        return null;
    }

    public static string GetTalkingItemName(Guid guid)
    {
        var allUniqueItemsGameData = CustomGameDataLookup.GetAllTalkingItems();
        for(int i = 0; i < allUniqueItemsGameData.Count; i++)
        {
            var item = allUniqueItemsGameData[i].GetComponent<TalkingItemComponent>();
            if(item.TalkingItemGuid == guid)
            {
                return item.ScriptName;
            }
        }

        // Returns an empty string rather than null when no item has this GUID.
        return string.Empty;
    }
}
}
