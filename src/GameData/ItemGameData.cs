using System;

namespace Game.GameData
{
    public class ItemGameData : GameDataObject
    {
        public string DisplayName;
        public string FlavorText;

        public string GetFlavorText()
        {
            return FlavorText;
        }
    }

    public class EquippableGameData : ItemGameData
    {
    }

    public class WeaponGameData : EquippableGameData
    {
    }

    public class ItemModGameData : GameDataObject
    {
        public string Effect;
    }

    /// <summary>
    /// Makes an item talk: the prefab of its scene object, that object's fixed guid and the name
    /// scripts know it by.
    /// </summary>
    public class TalkingItemComponent : GameDataComponent
    {
        public string TalkingItemPrefab;
        public string ItemGuidString;
        public string ScriptName;

        public Guid TalkingItemGuid
        {
            get { return new Guid(ItemGuidString); }
        }
    }

    [Serializable]
    public class ItemGameDataReference : DataReference
    {
        public ItemGameData Data
        {
            get { return GameDataManager.GetGameDataObject<ItemGameData>(ID); }
        }
    }

    [Serializable]
    public class ConversationReference : DataReference
    {
    }
}
