using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// An item the player can own, made from its game data.
    /// </summary>
    public class Item : OnyxObject
    {
        public ItemGameData ItemData;
        public string OverrideDisplayName;
        // Made by a store rather than found or bought.
        public bool Created;
        // Shows this data's icons instead of its own.
        public ItemGameData OverrideIconsItem;

        public string GetName()
        {
            return string.IsNullOrEmpty(OverrideDisplayName) ? ItemData.DisplayName : OverrideDisplayName;
        }
    }

    public class Equippable : Item, IPersistentData
    {
        public static readonly Guid TypeID = new Guid("7d3e0f8a-2b6c-4e91-a5d4-1c9b8e7f6a02");

        public GameObject EquippedOwner;
        public AttackBase Attack = new AttackBase();
        public Soulbind Soulbind;
        public TalkingItem TalkingItem;
        public List<ItemMod> AttachedItemMods = new List<ItemMod>();
        // A melded pet summons what this data summons.
        public EquippableGameData OverrideAttackSummonItem;

        public EquippableGameData EquippableGameData
        {
            get { return ItemData as EquippableGameData; }
        }

        public Guid GetUniqueID()
        {
            return ID;
        }

        // An equippable is saved as the id of its game data.
        public void Load(BinaryReader reader, int version)
        {
            ItemData = GameDataManager.GetGameDataObject<ItemGameData>(PersistentUtils.ReadGuid(reader));
        }

        public void AttachItemMod(ItemModGameData modData)
        {
            AttachedItemMods.Add(new ItemMod { ItemModData = modData });
        }

        public string GetItemModEffects(string separator)
        {
            return string.Join(separator, AttachedItemMods.Select(mod => mod.ItemModData.Effect));
        }
    }

    public class Weapon : Equippable
    {
    }

    public class ItemMod
    {
        public ItemModGameData ItemModData;
    }

    public static class ItemManager
    {
        // The item class that fits the data class.
        public static Item Allocate(ItemGameData data)
        {
            Item item = data is WeaponGameData ? new Weapon() : data is EquippableGameData ? new Equippable() : new Item();
            item.ItemData = data;
            return item;
        }
    }

    public enum SoulbindUnlockType
    {
        Kills,
        CriticalHits
    }

    /// <summary>
    /// A bond between an item and its wielder that unlocks in stages.
    /// </summary>
    public class Soulbind
    {
        public int UnlockLevel;
        public Dictionary<SoulbindUnlockType, int> Progress = new Dictionary<SoulbindUnlockType, int>();

        public int GetUnlockLevel()
        {
            return UnlockLevel;
        }

        public int GetUnlockProgress(SoulbindUnlockType type)
        {
            int progress;
            Progress.TryGetValue(type, out progress);
            return progress;
        }
    }

    /// <summary>
    /// Marks the character preview of the inventory screen.
    /// </summary>
    public class Paperdoll : MonoBehaviour
    {
        public static bool IsObjectPaperdoll(GameObject go)
        {
            return go != null && go.GetComponent<Paperdoll>() != null;
        }
    }
}
