/*
 * Shows spell-cast limits and character-profile copying on two test characters. The first part
 * gives Aloth two wizard levels with bonus casts, and Durance five wizard levels plus one priest
 * level. For each class a caster has, it prints the power level, the casts for spell levels 1 to 4
 * and the highest spell level, then tries spell level 0 and a null caster. The second part fills
 * Aloth's profile, takes a Copy and a Clone, changes them, and reads the source to see what the
 * copies share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using Game.GameData;
using UnityEngine;

namespace Example
{
    public static class GameDataExample
    {
        public static void Run()
        {
            var classes = CustomGameDataLookup.GetAllClasses();
            // First throws if no class has that DebugName, so the lookup data must contain both
            // Wizard and Priest.
            var wizard = classes.First(c => c.DebugName == "Wizard");
            var priest = classes.First(c => c.DebugName == "Priest");

            Program.Title("Spell cast limits (SpellMax)");
            var aloth = new GameObject("Aloth").AddComponent<CharacterStats>();
            aloth.Profile.AllClassLevelData[wizard] = new CharacterClassLevelData { Level = 2, BonusSpellCasts = new List<int> { 1, 1 } };
            var durance = new GameObject("Durance").AddComponent<CharacterStats>();
            durance.Profile.AllClassLevelData[wizard] = new CharacterClassLevelData { Level = 5 };
            durance.Profile.AllClassLevelData[priest] = new CharacterClassLevelData { Level = 1 };
            foreach (var caster in new[] { aloth, durance })
            {
                foreach (var spellClass in classes.Where(caster.HasClass))
                {
                    Console.WriteLine(caster.name + " " + spellClass.DebugName + " power level " + caster.GetClassPowerLevel(spellClass) + ": casts for spell levels 1-4 = "
                        + string.Join(", ", Enumerable.Range(1, 4).Select(level => SpellMax.GetSpellCastMax(caster, spellClass, level)))
                        + "; max spell level " + SpellMax.GetMaxSpellLevel(caster, spellClass));
                }
                Console.WriteLine(caster.name + " max spell level over all classes: " + SpellMax.GetMaxSpellLevel(caster));
            }
            Console.WriteLine("wrong input, spell level 0: " + SpellMax.GetSpellCastMax(aloth, wizard, 0));
            Console.WriteLine("no caster: " + SpellMax.GetSpellCastMax(null, wizard, 1));

            Program.Title("Character profiles (CharacterStats.CoreData)");
            var fireball = new GameDataObject { ID = Guid.NewGuid(), DebugName = "Fireball" };
            var shield = new GameDataObject { ID = Guid.NewGuid(), DebugName = "Shield" };
            var source = aloth.Profile;
            source.BaseAttributes = new[] { 10, 11, 16, 12, 18, 9 };
            // Fireball is added twice, so the counts show whether duplicates are kept, and the
            // later RemoveKnownSkill shows whether one or both entries go.
            source.KnownUnlockables.AddRange(new[] { fireball, shield, fireball });
            var copy = source.Copy();
            // The copy's level and bonus list are changed and then the source is read, which shows
            // whether Copy made new level-data objects or shares them with the source.
            copy.AllClassLevelData[wizard].Level = 3;
            copy.AllClassLevelData[wizard].BonusSpellCasts[0] = 5;
            copy.KnownUnlockables.Add(shield);
            Console.WriteLine("copy's wizard level 3 and bonus 5, source keeps level " + source.AllClassLevelData[wizard].Level + " and bonus " + source.AllClassLevelData[wizard].BonusSpellCasts[0]);
            Console.WriteLine("copy's Dexterity " + copy.BaseAttributes[2] + "; unlockables: source " + source.KnownUnlockables.Count + ", copy " + copy.KnownUnlockables.Count);
            var clone = (CharacterStats.CoreData)source.Clone();
            // The skill is matched through its AddAbility, which is the same Fireball object that
            // sits in the list.
            clone.RemoveKnownSkill(new UnlockableAbility { AddAbility = fireball });
            Console.WriteLine("clone without Fireball skill: " + string.Join(", ", clone.KnownUnlockables.Select(u => u.DebugName)));
            clone.RemoveKnownSkill(null);
            clone.RemoveKnownSkill(new UnlockableAbility());
            Console.WriteLine("wrong input, null skill and skill without ability: " + string.Join(", ", clone.KnownUnlockables.Select(u => u.DebugName)));
        }
    }
}
