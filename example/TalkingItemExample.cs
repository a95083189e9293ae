/*
 * Takes the talking item manager and its talking items through adding, equipping, combat
 * reactions, conversations, soulbind queries, saving, loading and a game reset. For each talking
 * item data, it first registers a prefab whose TalkingItem conversation ID is the data's own ID.
 * It then allocates the weapon and attaches a talking item object from the manager. The manager is
 * later saved, loaded into a fresh manager, reset, and queried for names and guids.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Game;
using Game.Combat;
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Example
{
    public static class TalkingItemExample
    {
        public static void Run()
        {
            Program.Title("Talking item manager (TalkingItemManager)");
            var datas = CustomGameDataLookup.GetAllTalkingItems();
            foreach (var data in datas)
            {
                // The prefab as the editor makes it: script events and the talking item.
                var prefab = Resources.AddPrefab(data.GetComponent<TalkingItemComponent>().TalkingItemPrefab);
                prefab.AddComponent<ScriptEvent>();
                prefab.AddComponent<TalkingItem>().Conversation = new ConversationReference { ID = data.ID };
            }
            var systems = new GameObject("Systems");
            systems.AddComponent<ChatterManager>();
            systems.AddComponent<ConversationManager>();
            var manager = systems.AddComponent<TalkingItemManager>();
            // The cross-scene root is read once, so each talking item's parent can be compared
            // with it after adding and after unequipping.
            var crossRoot = RootObjectContainer.GetRootObjectContainer(RootObjectContainer.ContainerType.CrossScene).transform;
            var items = new List<Weapon>();
            foreach (var data in datas)
            {
                var weapon = (Weapon)ItemManager.Allocate(data);
                // The returned object is stored on the weapon. The printout checks its parent and
                // whether its instance ID equals the guid from the data.
                weapon.TalkingItem = manager.AddTalkingItem(weapon, data.GetComponent<TalkingItemComponent>());
                items.Add(weapon);
                Console.WriteLine("AddTalkingItem(" + weapon.GetName() + "): " + weapon.TalkingItem.name + ", under cross-scene root " + (weapon.TalkingItem.transform.parent == crossRoot)
                    + ", guid from data " + (InstanceID.GetObjectID(weapon.TalkingItem.gameObject) == data.GetComponent<TalkingItemComponent>().TalkingItemGuid));
            }
            // An empty prefab name is given for an item that already has a talking item, and the
            // printout reports whether AddTalkingItem returns null.
            Console.WriteLine("wrong input, empty prefab name: " + (manager.AddTalkingItem(items[0], new TalkingItemComponent { TalkingItemPrefab = "" }) == null ? "null" : "object"));

            Program.Title("Talking item (TalkingItem)");
            var characters = new List<CharacterStats>();
            for (int i = 0; i < items.Count; i++)
            {
                var character = new GameObject(i == 0 ? "Eder" : "Pallegina").AddComponent<CharacterStats>();
                // EquippedOwner is set before NotifyEquipped, so the talking item learns of an
                // owner that the weapon already records.
                items[i].EquippedOwner = character.gameObject;
                items[i].TalkingItem.NotifyEquipped(character.gameObject);
                characters.Add(character);
                Console.WriteLine("GetTalkingItemEquippedBy(" + character.name + "): " + manager.GetTalkingItemEquippedBy(character.gameObject).name);
            }
            var preview = new GameObject("Preview");
            preview.AddComponent<Paperdoll>();
            Console.WriteLine("equip on a paperdoll preview (nothing runs):");
            items[0].TalkingItem.NotifyEquipped(preview);
            for (int i = 0; i < items.Count; i++)
            {
                var c = characters[i];
                Console.WriteLine(c.name + " attacks, crits, misses (roll 10, accuracy 20, defence 35), then kills:");
                // Each call uses the character's own weapon attack. Only the hit is marked
                // critical, and only the miss uses a raw roll of 10 instead of 50.
                c.OnAttackEnter(c.gameObject, Args(items[i].Attack, false, 50));
                c.OnAttackHits(c.gameObject, Args(items[i].Attack, true, 50));
                c.OnAttackMiss(c.gameObject, Args(items[i].Attack, false, 10));
                c.OnKill(c.gameObject, Args(items[i].Attack, false, 50));
            }
            Console.WriteLine("wrong input, Eder kills with the other weapon's attack (silent):");
            // Eder kills with the axe's attack rather than his own weapon's, so the sword's
            // talking item sees an attack that does not belong to its item.
            characters[0].OnKill(characters[0].gameObject, Args(items[1].Attack, false, 50));
            // Only the first weapon gets a soulbind, with unlock level 2 and 7 kills, so the two
            // printouts compare a soulbound item with an unbound one.
            items[0].Soulbind = new Soulbind { UnlockLevel = 2 };
            items[0].Soulbind.Progress[SoulbindUnlockType.Kills] = 7;
            foreach (var weapon in items)
            {
                weapon.TalkingItem.StartConversation(null);
                Console.WriteLine(weapon.GetName() + " soulbind stage " + weapon.TalkingItem.GetSoulbindStage() + ", kills progress " + weapon.TalkingItem.GetSoulbindProgress(SoulbindUnlockType.Kills));
            }
            items[1].TalkingItem.NotifyUnequipped(characters[1].gameObject);
            Console.WriteLine("after unequip the axe is under the cross-scene root " + (items[1].TalkingItem.transform.parent == crossRoot) + "; Pallegina attacks (silent):");
            // The ?. skips the call when the delegate is null, so a character with no handlers
            // left does not throw.
            characters[1].OnAttackEnter?.Invoke(characters[1].gameObject, Args(items[1].Attack, false, 50));
            items[0].TalkingItem.WantsToTalk = true;
            var talkSave = new MemoryStream();
            // One TalkingItem is saved with WantsToTalk set and loaded into a new component at
            // TalkingItem.SaveVersion, to check that the flag survives.
            items[0].TalkingItem.Save(new BinaryWriter(talkSave));
            var fresh = new GameObject("Fresh").AddComponent<TalkingItem>();
            fresh.Load(new BinaryReader(new MemoryStream(talkSave.ToArray())), TalkingItem.SaveVersion);
            Console.WriteLine("WantsToTalk after Save and Load: " + fresh.WantsToTalk);

            Program.Title("Talking item manager: save, load, reset, names");
            // PreSave runs before each save and again before the reset, whose printout reads
            // m_serializedTalkingItemEquippables.
            manager.PreSave();
            var save = new MemoryStream();
            manager.Save(new BinaryWriter(save));
            var json = new StringBuilder();
            manager.SaveJson(json);
            Console.WriteLine("SaveJson: " + json);
            var swordObject = items[0].TalkingItem.gameObject;
            var axeObject = items[1].TalkingItem.gameObject;
            // The sword's object and the axe item are both destroyed before loading, so PostLoad
            // meets one pair missing its object and one missing its item.
            ResourceManager.DestroyGameObject(swordObject);
            items[1].Destroy();
            var loaded = new GameObject("Loaded").AddComponent<TalkingItemManager>();
            loaded.Load(new BinaryReader(new MemoryStream(save.ToArray())), 2);
            loaded.PostLoad();
            Console.WriteLine("after Load 2 and PostLoad (sword object was missing, axe item gone): pairs " + loaded.TalkingItems.Count
                + ", sword made again " + (loaded.GetTalkingItemObject(items[0]) != null && loaded.GetTalkingItemObject(items[0]) != swordObject) + ", axe object destroyed " + (axeObject == null));
            try
            {
                // Reloading the same bytes with version 3 is expected to throw, and the catch
                // prints the message.
                loaded.Load(new BinaryReader(new MemoryStream(save.ToArray())), 3);
            }
            catch (Exception e)
            {
                Console.WriteLine("wrong input, version 3: " + e.Message);
            }
            loaded.DestroyTalkingItem(items[0]);
            Console.WriteLine("after DestroyTalkingItem(sword): pairs " + loaded.TalkingItems.Count);
            manager.PreSave();
            Console.WriteLine("before a game reset: pairs " + manager.TalkingItems.Count + ", saved equippables " + manager.m_serializedTalkingItemEquippables.Count);
            // A NewGame reset is raised through GameState.OnReset, with counts printed before and
            // after to show what it clears.
            GameState.OnReset.Trigger(GameState.ResetStyle.NewGame);
            Console.WriteLine("after it: pairs " + manager.TalkingItems.Count + ", saved equippables " + manager.m_serializedTalkingItemEquippables.Count);
            var names = new List<string>();
            var guids = new List<Guid>();
            TalkingItemManager.GetTalkingItemNames(names);
            TalkingItemManager.GetTalkingItemGuids(guids);
            // guids[1] needs GetTalkingItemGuids to have returned at least two entries.
            Console.WriteLine("names " + string.Join(", ", names) + "; GetTalkingItemName(guid 2) " + TalkingItemManager.GetTalkingItemName(guids[1]) + "; Parse(WhisperingSword) prefab " + TalkingItemManager.Parse("WhisperingSword").TalkingItemPrefab);
            Console.WriteLine("wrong input, Parse(Nobody) " + (TalkingItemManager.Parse("Nobody") == null ? "null" : "found") + ", GetTalkingItemName(new guid) \"" + TalkingItemManager.GetTalkingItemName(Guid.NewGuid()) + "\"");
        }

        private static CombatEventArgs Args(AttackBase attack, bool critical, int roll)
        {
            // Every event gets accuracy 20 and defence 35. Only the attack, the critical flag and
            // the raw roll change between calls.
            return new CombatEventArgs { Damage = new DamageInfo { Attack = attack, IsCriticalHit = critical, RawHitRoll = roll, AccuracyRating = 20, DefenseRating = 35 } };
        }
    }
}
