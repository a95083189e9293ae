/*
 * Tests spell cast limits taken from a class's per-level table plus bonus casts, the highest
 * castable spell level, and CharacterStats.CoreData.Clone, using profiles filled directly by the
 * Caster helper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.GameData;
using Onyx;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class GameDataTests
    {
        /// <summary>
        /// Looks a class up by its DebugName; First throws if no class has that name.
        /// </summary>
        private static CharacterClassGameData Class(string name)
        {
            return CustomGameDataLookup.GetAllClasses().First(c => c.DebugName == name);
        }

        /// <summary>
        /// Each tuple gives a class, its level and its bonus casts, where index 0 is spell level 1,
        /// as the assertions below show.
        /// </summary>
        private static CharacterStats Caster(params (CharacterClassGameData cls, int level, int[] bonus)[] classes)
        {
            var stats = new GameObject("Caster").AddComponent<CharacterStats>();
            foreach (var c in classes)
            {
                stats.Profile.AllClassLevelData[c.cls] = new CharacterClassLevelData { Level = c.level, BonusSpellCasts = new List<int>(c.bonus) };
            }
            return stats;
        }

        [Fact]
        public void SpellCastMaxAddsBonusOnlyWhereTheTableAllowsCasts()
        {
            var wizard = Class("Wizard");
            var caster = Caster((wizard, 2, new[] { 1, 1, 1, 1 }));
            // Wizard power level 2 row: 3, 2, 1, 0.
            Assert.Equal((OnyxInt)4, SpellMax.GetSpellCastMax(caster, wizard, 1));
            Assert.Equal((OnyxInt)2, SpellMax.GetSpellCastMax(caster, wizard, 3));
            // Level 1 gave 3 + 1 = 4 and level 3 gave 1 + 1 = 2, but level 4 stays 0 despite its
            // bonus, so the highest level with casts is 3, for the wizard and over all classes.
            Assert.Equal((OnyxInt)0, SpellMax.GetSpellCastMax(caster, wizard, 4));
            Assert.Equal(3, SpellMax.GetMaxSpellLevel(caster, wizard));
            Assert.Equal(3, SpellMax.GetMaxSpellLevel(caster));
        }

        [Fact]
        public void SpellTableEdges()
        {
            var wizard = Class("Wizard");
            var priest = Class("Priest");
            var caster = Caster((wizard, 9, new[] { 2 }), (priest, 1, new int[0]));
            // Past the table the last row (-1, 3, 2, 1) is used; -1 is unlimited, bonus or not.
            Assert.Equal(OnyxInt.PositiveInfinity, SpellMax.GetSpellCastMax(caster, wizard, 1));
            // Level 4 reads the row's last value 1 and gets no bonus, since the bonus list has
            // only the level 1 entry.
            Assert.Equal((OnyxInt)1, SpellMax.GetSpellCastMax(caster, wizard, 4));
            // Priest's first row has two values: spell level 3 is past it.
            Assert.Equal((OnyxInt)0, SpellMax.GetSpellCastMax(caster, priest, 3));
            // Spell level 0 and a null caster both give unlimited casts.
            Assert.Equal(OnyxInt.PositiveInfinity, SpellMax.GetSpellCastMax(caster, priest, 0));
            Assert.Equal(OnyxInt.PositiveInfinity, SpellMax.GetSpellCastMax(null, priest, 1));
            // The wizard reaches the game-wide MaxSpellLevel, the priest stops at 2 where its row
            // ends, and the class-free call returns 4, the highest over the caster's classes.
            Assert.Equal(GlobalGameSettingsGameData.Instance.MaxSpellLevel, SpellMax.GetMaxSpellLevel(caster, wizard));
            Assert.Equal(2, SpellMax.GetMaxSpellLevel(caster, priest));
            Assert.Equal(4, SpellMax.GetMaxSpellLevel(caster));
        }

        [Fact]
        public void ProfileCopyIsIndependentAndRemoveKnownSkillRemovesEveryMatch()
        {
            var wizard = Class("Wizard");
            var skill = new SkillGameData();
            var ability = new GameDataObject { ID = Guid.NewGuid() };
            var other = new GameDataObject { ID = Guid.NewGuid() };
            var source = Caster((wizard, 2, new[] { 1 })).Profile;
            source.SkillValues[skill] = 4;
            source.BaseAttributes[2] = 15;
            source.KnownUnlockables.AddRange(new[] { ability, other, ability });

            // The clone must not share class-level data, bonus lists or the unlockables list with
            // the source: the edits and removal below change only the copy, while skill values and
            // attributes carry over.
            var copy = (CharacterStats.CoreData)source.Clone();
            copy.AllClassLevelData[wizard].Level = 3;
            copy.AllClassLevelData[wizard].BonusSpellCasts[0] = 7;
            copy.RemoveKnownSkill(new UnlockableAbility { AddAbility = ability });
            Assert.Equal(2, source.AllClassLevelData[wizard].Level);
            Assert.Equal(1, source.AllClassLevelData[wizard].BonusSpellCasts[0]);
            Assert.Equal(4, copy.SkillValues[skill]);
            Assert.Equal(15, copy.BaseAttributes[2]);
            Assert.Equal(new[] { other }, copy.KnownUnlockables);
            Assert.Equal(3, source.KnownUnlockables.Count);

            // Null, or an unlockable with no AddAbility, leaves the list unchanged.
            copy.RemoveKnownSkill(null);
            copy.RemoveKnownSkill(new UnlockableAbility());
            Assert.Equal(new[] { other }, copy.KnownUnlockables);
        }
    }
}
