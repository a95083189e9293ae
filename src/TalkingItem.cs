/*
 * Connects a talking item's scene object to its Equippable and its game data, turns the wearer's
 * combat events into chatter and script events, and persists a WantsToTalk flag. NotifyEquipped
 * subscribes to the character's CharacterStats attack, hit, miss and kill events and parents the
 * object to that character. NotifyUnequipped removes those handlers and moves the object back
 * under the cross-scene root container. m_equippedCharacter is the shared state that lets
 * UnsubscribeEvents find the handlers it added. Each combat handler first calls ValidateAttack, so
 * only damage from this item's own weapon attack produces a reaction.
 */
using Game.GameData;
using System;
using UnityEngine;
using System.IO;
using Onyx;
using Game.Combat;
using Game;

namespace Game
{
[System.Serializable]
[ScriptEventType(ScriptEvent.ScriptEvents.OnTalkingItemKill,
							ScriptEvent.ScriptEvents.OnTalkingItemEquip,
							ScriptEvent.ScriptEvents.OnTalkingItemUnequip)]
public class TalkingItem :
    OnyxBehavior,
    IPersistentData,
    IPersistentDataJson
{
    public const int SaveVersion = 1;

    /// <summary>
    /// Holds the version passed to Load, and only version 1 is accepted.
    /// </summary>
    [NonSerialized]
    private int m_loadVersion = 0;
    public static readonly Guid TypeID = new Guid("45edbfa5-322d-4c8a-ab1c-00d989caa338");

    public bool WantsToTalk
    {
        get { return m_persistentTalkingItem.WantsToTalk; }
        set { m_persistentTalkingItem.WantsToTalk = value; }
    }

    public Guid GetTypeID()
    {
        return TypeID;
    }

    public int GetSaveVersion()
    {
        return SaveVersion;
    }

    public ConversationReference Conversation;

    public Equippable Item { get; set; }

    /// <summary>
    /// False when Item is null, because the type test fails on null.
    /// </summary>
    public bool IsWeapon { get { return Item is Weapon; } }

    private ScriptEvent m_scriptEvent;
    public TalkingItemComponent GameData { get; set; }
    /// <summary>
    /// Set only by NotifyEquipped. UnsubscribeEvents reads it to know whose events to detach from.
    /// </summary>
    private GameObject m_equippedCharacter = null;
    [HideInInspector]
    private PersistentData m_persistentTalkingItem = new PersistentData();
    [System.Serializable] private class PersistentData
    {
        /// <summary>
        /// NonSerialized keeps Unity's serializer from storing the flag, so it persists only
        /// through Save and Load.
        /// </summary>
        [System.NonSerialized] public bool WantsToTalk;
    }


    public override void CacheComponents()
    {
        base.CacheComponents();
        // May stay null when the object has no ScriptEvent, which is why every use checks it
        // first.
        m_scriptEvent = GetComponent<ScriptEvent>();
    }

    protected override void OnyxDestroy()
    {
        base.OnyxDestroy();
        // Detaching here stops the character's CharacterStats from calling handlers on a destroyed
        // component.
        UnsubscribeEvents();
    }

    public void Initialize(Equippable equippable, TalkingItemComponent gameData)
    {
        this.Item = equippable;
        this.GameData = gameData;
    }



    public void StartConversation(GameObject user)
    {
        // Does nothing when no conversation is set. The conversation is started with this item's
        // own GameObject.
        if (!DataReference.IsNullOrEmpty(Conversation))
            ConversationManager.Instance.StartConversation(Conversation.ID, gameObject);
    }

    public int GetSoulbindStage()
    {
        // Returns 0 when there is no item or no soulbind. Otherwise it returns the soulbind's
        // unlock level.
        if(Item == null)
            return 0;
        
        if(Item.Soulbind != null)
            return Item.Soulbind.GetUnlockLevel();
        return 0;
    }

    public int GetSoulbindProgress(SoulbindUnlockType type)
    {
        // Same guards as GetSoulbindStage. Progress is reported for the given unlock type.
        if(Item == null)
            return 0;
        
        if(Item.Soulbind != null)
            return Item.Soulbind.GetUnlockProgress(type);
        return 0;
    }

    public void NotifyKill(GameObject source, CombatEventArgs args)
    {
        // Plays kill chatter, then runs the OnTalkingItemKill script if a ScriptEvent component
        // exists.
        if(!ValidateAttack(args.Damage))
        {
            return;
        }
        ChatterManager.Instance.StartSoundSetChatter(ChatterEventType.Kill, gameObject, false);

        if (m_scriptEvent)
        {
            m_scriptEvent.ExecuteScript(ScriptEvent.ScriptEvents.OnTalkingItemKill);
        }
    }

    public void NotifyAttack(GameObject source, CombatEventArgs args)
    {
        if(!ValidateAttack(args.Damage))
        {
            return;
        }
        ChatterManager.Instance.StartSoundSetChatter(ChatterEventType.AttackGrunt, gameObject, false);

    }

    public void NotifyHit(GameObject source, CombatEventArgs args)
    {
        if(!ValidateAttack(args.Damage))
        {
            return;
        }

        // A hit that is not critical produces no chatter.
        if(args.Damage.IsCriticalHit)
        {
            ChatterManager.Instance.StartSoundSetChatter(ChatterEventType.CriticalHit, gameObject, false);
        }

    }

    public void NotifyMiss(GameObject source, CombatEventArgs args)
    {
        if(!ValidateAttack(args.Damage))
        {
            return;
        }
        // Counts as a critical miss when the raw roll plus accuracy minus defense falls below
        // zero. For example, roll 10, accuracy 30 and defense 45 give 10 - 15 = -5, which triggers
        // CriticalMiss chatter. A roll of 20 gives 5, which triggers nothing.
        int accRating = args.Damage.AccuracyRating - args.Damage.DefenseRating;
        if(args.Damage.RawHitRoll + accRating < 0)
        {
            ChatterManager.Instance.StartSoundSetChatter(ChatterEventType.CriticalMiss, gameObject, false);
        }
    }

    public void NotifyEquipped(GameObject character)
    {
        // Checked first, so paperdoll preview characters neither gain handlers nor take the object
        // as a child.
        if(Paperdoll.IsObjectPaperdoll(character))
        {
            //is in paperdoll, no need to do weapon events
            return;
        }

        // With a null character, the subscribe and parent steps are skipped but the equip script
        // still runs.
        if(character != null)
        {
            // Detaching first means equipping again on the same character does not add the
            // handlers twice. Moving to a new character does not leave handlers on the old one.
            UnsubscribeEvents();
            m_equippedCharacter = character;
            var combat = m_equippedCharacter.GetComponent<CharacterStats>();
            if(combat)
            {
                combat.OnAttackEnter += NotifyAttack;//attack connects
                combat.OnAttackHits += NotifyHit;//attack hits
                combat.OnAttackMiss += NotifyMiss;//attack missed
                combat.OnKill += NotifyKill;
            }
            // The object follows the character, placed at the character's origin.
            transform.parent = character.transform;
            transform.localPosition = Vector3.zero;
        }
        
        if (m_scriptEvent)
        {
            m_scriptEvent.ExecuteScript(ScriptEvent.ScriptEvents.OnTalkingItemEquip);
        }
    }

    public void NotifyUnequipped(GameObject character)
    {
        if(Paperdoll.IsObjectPaperdoll(character))
        {
            //is in paperdoll, no need to do weapon events
            return;
        }

        UnsubscribeEvents();
        // Returns the object to the cross-scene root container, the same parent TalkingItemManager
        // uses when it creates these objects.
        RootObjectContainer.GetRootObjectContainer(RootObjectContainer.ContainerType.CrossScene).ParentGameObjectToRootContainer(gameObject);
        transform.localPosition = Vector3.zero;

        if (m_scriptEvent)
        {
            m_scriptEvent.ExecuteScript(ScriptEvent.ScriptEvents.OnTalkingItemUnequip);
        }
    }

    /// <summary>
    /// True only when the damage info exists, Item is a Weapon and the damage's Attack compares
    /// equal to Item.Attack. Hits from any other weapon the character uses are ignored.
    /// </summary>
    public bool ValidateAttack(DamageInfo damageInfo)
    {
        if(damageInfo == null)
        {
            return false;
        }

        if(!IsWeapon)
        {
            return false;
        }

        if(damageInfo.Attack == Item.Attack)
        {
            return true;
        }

        return false;
    }
    
    public void UnsubscribeEvents()
    {
        // No-op when nothing was ever equipped or the character has no CharacterStats.
        if(m_equippedCharacter != null)
        {
            var combat = m_equippedCharacter.GetComponent<CharacterStats>();
            if(combat)
            {
                combat.OnAttackEnter -= NotifyAttack;//attack connects
                combat.OnAttackHits -= NotifyHit;//attack hits
                combat.OnAttackMiss -= NotifyMiss;//attack missed
                combat.OnKill -= NotifyKill;
            }
        }
    }
    
    #region IPersistentData and IPersistentDataJSon implementation
    public virtual void PreSave()
    {
    }
    
    public virtual void PostLoad()
    {
    }
    
    public virtual bool ShouldSave()
    {
        return true;
    }

    public virtual void Save(System.IO.BinaryWriter writer)
    {
        PersistentUtils.WriteBool(writer, m_persistentTalkingItem.WantsToTalk);
    }

    public virtual void SaveJson(System.Text.StringBuilder writer)
    {
        PersistentUtils.WriteJsonBool(writer, "WantsToTalk", m_persistentTalkingItem.WantsToTalk);
    }
    
    public virtual void Load(System.IO.BinaryReader reader, int version)
    {
        // The version is recorded and registered before dispatch. Any version other than 1 throws.
        m_loadVersion = version;
        SaveLoadManager.RegisterIPersistentDataObjectLoaded(this, version);
        switch(m_loadVersion)
        {
        case 1:
            LoadVersion1(reader);
            break;
        default:
            throw new System.Exception("Invalid version number " + version + " passed into TalkingItem.");
        }
    }

    public virtual void LoadJson(Newtonsoft.Json.JsonTextReader jsonReader)
    {
        // Reads nothing from the JSON reader. The object is registered with the current
        // SaveVersion.
        SaveLoadManager.RegisterIPersistentDataObjectLoaded(this, SaveVersion);
    }

    private void LoadVersion1(BinaryReader reader)
    {
        m_persistentTalkingItem.WantsToTalk = PersistentUtils.ReadBool(reader);
    }
    #endregion
}
}
