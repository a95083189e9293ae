/*
 * Defines the game data types for character creation, class spell casts and global settings, all
 * loaded and served by GameDataManager. GlobalGameSettingsGameData.Instance and
 * CustomGameDataLookup query that manager's list by type, so each call filters every loaded object
 * again.
 */
using System.Collections.Generic;

namespace Game.GameData
{
    public class GenderGameData : GameDataObject { }

    public class RaceGameData : GameDataObject { }

    public class SubraceGameData : GameDataObject { }

    public class CultureGameData : GameDataObject { }

    public class BackgroundGameData : GameDataObject { }

    public class SpeakerGameData : GameDataObject { }

    public class SkillGameData : GameDataObject { }

    public class CharacterStatsGameData : GameDataObject { }

    public class UnlockableAbility : GameDataObject
    {
        public GameDataObject AddAbility;
    }

    /// <summary>
    /// A class's spell casts: one row per power level, one value per spell level, -1 for unlimited.
    /// </summary>
    public class CharacterClassGameData : GameDataObject
    {
        /// <summary>
        /// Stays an empty array until the data sets one, so a class with no rows has no spell casts
        /// rather than a null array.
        /// </summary>
        public SpellcastRow[] SpellcastsByPowerLevel = new SpellcastRow[0];
    }

    public class SpellcastRow
    {
        public List<int> Values = new List<int>();
    }

    public class GlobalGameSettingsGameData : GameDataObject
    {
        public int MaxSpellLevel;
        public int PetMeldingNoBonusCost;
        public int PetMeldingWithBonusCost;

        public static GlobalGameSettingsGameData Instance
        {
            // Takes the first loaded settings object in file-path order; with none loaded,
            // indexing the empty list throws.
            get { return GameDataManager.GetGameDataObjects<GlobalGameSettingsGameData>()[0]; }
        }
    }

    public static class CustomGameDataLookup
    {
        public static List<CharacterClassGameData> GetAllClasses()
        {
            return GameDataManager.GetGameDataObjects<CharacterClassGameData>();
        }

        public static List<ItemGameData> GetAllTalkingItems()
        {
            // An item counts as talking when GetComponent finds a TalkingItemComponent on it.
            // GetGameDataObjects returns a new list on each call, so FindAll never alters the
            // manager's list.
            return GameDataManager.GetGameDataObjects<ItemGameData>().FindAll(item => item.GetComponent<TalkingItemComponent>() != null);
        }
    }
}
