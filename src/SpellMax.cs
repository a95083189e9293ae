/*
 * Computes how many times a caster may cast spells of one level for a class, and the highest spell
 * level with any casts. Counts come from the class's SpellcastsByPowerLevel table, indexed by
 * power level minus one (clamped to the last row) and spell level minus one. A table value of -1
 * means unlimited, and bonus casts are added to any positive count. GetMaxSpellLevel scans levels
 * upward and stops at the first with zero casts.
 */
using Onyx;
using Game.AI;
using Game.GameData;
using System;
using System.Linq;

namespace Game
{
    public static class SpellMax
    {
        public static OnyxInt GetSpellCastMax(CharacterStats caster, CharacterClassGameData spellClass, int spellLevel)
        {
            // A null caster or a spell level below 1 returns unlimited.
            OnyxInt spellCount = OnyxInt.PositiveInfinity;
            
            if (caster != null && spellLevel >= 1)
            {
                spellCount = SpellCastMaxLookup(spellClass, caster.GetClassPowerLevel(spellClass), spellLevel);

                // -1 in the table means unlimited casts.
                if (spellCount == -1)
                {
                    spellCount = OnyxInt.PositiveInfinity;
                }

                // Bonuses apply only when the class gives at least one cast, so a level with zero
                // base casts stays unavailable.
                if(spellCount > 0)
                {
                    spellCount += caster.GetBonusSpellCasts(spellClass, spellLevel);
                }
            }
            return spellCount;
        }

        public static int GetMaxSpellLevel(CharacterStats caster)
        {
            int spellLevel = 0;
            foreach (var spellClass in CustomGameDataLookup.GetAllClasses())
            {
                if (caster.HasClass(spellClass))
                {
                    spellLevel = Math.Max(spellLevel, GetMaxSpellLevel(caster, spellClass));
                }
            }

            return spellLevel;
        }

        public static int GetMaxSpellLevel(CharacterStats caster, CharacterClassGameData spellClass)
        {
            for (int i = 1; i <= GlobalGameSettingsGameData.Instance.MaxSpellLevel; i++)
            {
                // Example: casts of 4, 2 and 0 for levels 1 to 3 return 2.
                if (GetSpellCastMax(caster, spellClass, i) == 0)
                {
                    return i - 1;
                }
            }
            return GlobalGameSettingsGameData.Instance.MaxSpellLevel;
        }

        static int SpellCastMaxLookup(CharacterClassGameData casterClass, int casterLevel, int spellLevel)
        {
            if (!DataObject.IsNullOrEmpty(casterClass) && casterClass.SpellcastsByPowerLevel.Length > 0)
            {
                // Power level 0 or 1 reads row 0; with 5 rows, power level 9 is clamped to row 4.
                var pl = Math.Max(0, casterLevel - 1);
                if (pl >= casterClass.SpellcastsByPowerLevel.Length)
                {
                    pl = casterClass.SpellcastsByPowerLevel.Length - 1;
                }
                // Spell levels past the end of the row give zero casts.
                if (spellLevel - 1 >= casterClass.SpellcastsByPowerLevel[pl].Values.Count)
                {
                    return 0;
                }
                return casterClass.SpellcastsByPowerLevel[pl].Values[spellLevel - 1];
            }

            return 0;
        }
    }
}
