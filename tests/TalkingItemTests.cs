/*
 * Tests the talking item manager: linking items to weapons, looking items up by wielder, saving
 * and loading under versions 1 and 2 and rejecting version 3, and chatter sent while a weapon is
 * equipped. Saves are written to memory streams, sometimes by hand in the layout Load expects, and
 * PostLoad always follows Load before any result is checked.
 */
using System;
using System.IO;
using Game.Combat;
using Game.GameData;
using Onyx;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class TalkingItemTests
    {
        /// <summary>
        /// Registers the prefab named by the item's component with a TalkingItem on it, then
        /// allocates the weapon and links it through the manager, so the returned weapon already
        /// has its TalkingItem.
        /// </summary>
        private static Weapon Talking(int index, TalkingItemManager manager)
        {
            var data = CustomGameDataLookup.GetAllTalkingItems()[index];
            var component = data.GetComponent<TalkingItemComponent>();
            Resources.AddPrefab(component.TalkingItemPrefab).AddComponent<TalkingItem>();
            var weapon = (Weapon)ItemManager.Allocate(data);
            weapon.TalkingItem = manager.AddTalkingItem(weapon, component);
            return weapon;
        }

        [Fact]
        public void ManagerRestoresPairsAfterSaveAndLoad()
        {
            var manager = new GameObject("M").AddComponent<TalkingItemManager>();
            var sword = Talking(0, manager);
            var axe = Talking(1, manager);
            var wielder = new GameObject("Wielder");
            axe.EquippedOwner = wielder;
            Assert.Same(axe.TalkingItem.gameObject, manager.GetTalkingItemEquippedBy(wielder));
            // An empty prefab name yields no talking item; AddTalkingItem returns null.
            Assert.Null(manager.AddTalkingItem(sword, new TalkingItemComponent { TalkingItemPrefab = "" }));

            manager.PreSave();
            var save = new MemoryStream();
            manager.Save(new BinaryWriter(save));
            var swordObject = sword.TalkingItem.gameObject;
            var axeObject = axe.TalkingItem.gameObject;
            // The sword keeps its weapon but loses its object, while the axe is destroyed
            // outright; after loading, only the sword is expected to get an object back.
            ResourceManager.DestroyGameObject(swordObject);
            axe.Destroy();
            var loaded = new GameObject("L").AddComponent<TalkingItemManager>();
            loaded.Load(new BinaryReader(new MemoryStream(save.ToArray())), 2);
            loaded.PostLoad();

            Assert.Single(loaded.TalkingItems);
            Assert.True(loaded.GetTalkingItemObject(sword) != null);
            Assert.True(axeObject == null);
            loaded.DestroyTalkingItem(sword);
            Assert.Null(loaded.GetTalkingItemObject(sword));
        }

        [Fact]
        public void LoadOfAMissingObjectWithAnEmptyPrefabRegistersNothing()
        {
            var data = new WeaponGameData { Components = { new TalkingItemComponent { TalkingItemPrefab = "", ItemGuidString = Guid.NewGuid().ToString() } } };
            var weapon = (Weapon)ItemManager.Allocate(data);
            var save = new MemoryStream();
            var writer = new BinaryWriter(save);
            // Hand-built version 2 record: one entry keyed by the weapon's unique ID, then a 1 and
            // a new GUID.
            writer.Write(1);
            writer.Write(weapon.GetUniqueID().ToByteArray());
            writer.Write(1);
            writer.Write(Guid.NewGuid().ToByteArray());
            var manager = new GameObject("M").AddComponent<TalkingItemManager>();

            manager.Load(new BinaryReader(new MemoryStream(save.ToArray())), 2);
            manager.PostLoad();
            // The object is missing and the prefab is empty, so nothing is created and the weapon
            // stays unlinked.
            Assert.Null(weapon.TalkingItem);
            Assert.Empty(manager.TalkingItems);
        }

        [Fact]
        public void Version1IsReadPastItsEquippablesAndVersion3Throws()
        {
            var save = new MemoryStream();
            var writer = new BinaryWriter(save);
            // Version 1 layout, which also stores an equippable record as a type ID followed by
            // the talking item data ID.
            writer.Write(1);
            writer.Write(1);
            writer.Write(Equippable.TypeID.ToByteArray());
            writer.Write(CustomGameDataLookup.GetAllTalkingItems()[0].ID.ToByteArray());
            writer.Write(1);
            writer.Write(Guid.NewGuid().ToByteArray());
            var manager = new GameObject("M").AddComponent<TalkingItemManager>();
            var reader = new BinaryReader(new MemoryStream(save.ToArray()));

            manager.Load(reader, 1);
            manager.PostLoad();
            // The reader must end exactly at the end of the stream, which shows version 1 reads
            // past the equippable record instead of stopping early.
            Assert.Equal(reader.BaseStream.Length, reader.BaseStream.Position);
            Assert.Empty(manager.TalkingItems);
            Assert.Throws<Exception>(() => manager.Load(reader, 3));
        }

        [Fact]
        public void ChattersOnlyForItsOwnWeaponWhileEquipped()
        {
            new GameObject("Chatter").AddComponent<ChatterManager>();
            var weapon = Talking(0, new GameObject("M").AddComponent<TalkingItemManager>());
            var character = new GameObject("C").AddComponent<CharacterStats>();
            weapon.TalkingItem.NotifyEquipped(character.gameObject);
            // Every attack uses accuracy 20 and defense 35; only the attack and the raw roll
            // change between calls.
            Func<AttackBase, int, CombatEventArgs> args = (attack, roll) => new CombatEventArgs { Damage = new DamageInfo { Attack = attack, RawHitRoll = roll, AccuracyRating = 20, DefenseRating = 35 } };
            var log = new StringWriter();
            var console = Console.Out;
            Console.SetOut(log);
            // Rolls of 14 and 15 both miss, but the log expects a single CriticalMiss line, so
            // only one of them counts as critical.
            character.OnAttackMiss(null, args(weapon.Attack, 14));
            character.OnAttackMiss(null, args(weapon.Attack, 15));
            // A kill by an attack that is not the weapon's own adds nothing to the log.
            character.OnKill(null, args(new AttackBase(), 50));
            weapon.TalkingItem.NotifyUnequipped(character.gameObject);
            Console.SetOut(console);

            Assert.Equal("ChatterManager: start CriticalMiss chatter for WhisperingSword" + Environment.NewLine, log.ToString());
            // Unequipping removes the item's kill handler, which leaves OnKill null.
            Assert.Null(character.OnKill);
        }
    }
}
