/*
 * Declares part of the CharacterStats component: a reset routine for its nested persistent data,
 * callback delegates for damage, defense and fatigue changes, two enums, and CoreData. CoreData is
 * a cloneable bundle of a character's identity, class levels, skills, known unlockables and six
 * base attributes. Copy gives a clone its own dictionaries, list and attribute array, while the
 * game data objects inside them are shared. RemoveKnownSkill edits KnownUnlockables in place.
 */
using Articy.Unity.Interfaces;
using Game.GameData;
using JetBrains.Annotations;
using MsgPack;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using OEIFormats.FlowCharts;
using OEIFormats.Kismet;
using Onyx;
using Onyx.GameSpawnables;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    public partial class CharacterStats : OnyxBehavior, IPersistentData, IPersistentDataJson, IDisplayName, IGender, IAbilityTooltipContent,
       IStatusEffectTarget, IAttacker, IHasCharacterClasses, IGameDataSelectionListener, IGameDataOwner,IIcon, IUniqueID
        
    {
        private partial class PersistentData
        {
            /// <summary>
            /// Puts counters and timers back to their starting values. Collections are emptied in
            /// place rather than replaced, while EmpowerPointsUsed gets a fresh OnyxInt.
            /// </summary>
            public void Clear()
            {
                m_experience = 0;
                Level = 0;
                m_notifiedLevel = 1;
                m_fatigueAccrued = 0.0f;
                EvadeEverything = false;
                AttackerToHitRollOverride = -1;
                CurrentGrimoireCooldown = 0.0f;
                m_detectTimer = 0.0f;
                RecoveryTimer = 0.0f;
                m_hasStartingAbilities = false;
                ModalCooldownTimers.Clear();
                m_talents.Clear();
                EmpowerPointsUsed = new OnyxInt();
                m_activeProficiencyAbilities.Clear();
                AbilityHistory.Clear();
            }
        }

        /// <summary>
        /// The damage is passed by ref so a handler can change the value the caller goes on to use.
        /// </summary>
        public delegate void DamageModifier(ref DamageInfo damage, GameObject enemy);
        /// <summary>
        /// The defense is passed by ref so each listener can raise or lower the value the caller
        /// reads afterwards.
        /// </summary>
        public delegate void DefenseEvent(DefenseType defenseType, AttackBase attack, GameObject enemy, bool isSecondary, ref int defense);

        /// <summary>
        /// Each value is its own power of two, so values can be combined, e.g. Skills | Team gives
        /// 12.
        /// </summary>
        [Flags]
        public enum DebugFlags
        {
            Properties = 1,
            Attributes = 2,
            Skills = 4,
            Team = 8,
            Abilities = 16,
            StatusEffects = 32,
            Sticky = 64,
            Resources = 128,
            Keywords = 256
        }

        public class CoreData : IHasCharacterClasses, ICloneable
        {
            public int CharacterLevel;
            public GenderGameData Gender;
            public RaceGameData Race;
            public SubraceGameData Subrace;
            public Dictionary<CharacterClassGameData, CharacterClassLevelData> AllClassLevelData = new Dictionary<CharacterClassGameData, CharacterClassLevelData>();
            public CultureGameData Culture;
            public BackgroundGameData Background;
            public SpeakerGameData Speaker;

            // Lists
            public List<GameDataObject> KnownUnlockables = new List<GameDataObject>();
            public bool IsPlayerCharacter;
            public bool IsHiredAdventurer;
            public bool IsPartyMember;


            public Dictionary<SkillGameData, int> SkillValues = new Dictionary<SkillGameData, int>();

            // Unit base attributes
            public int[] BaseAttributes = new int[6];
            public CharacterStatsGameData CharacterStatsData;

            /// <summary>
            /// Satisfies ICloneable by returning the same result as Copy.
            /// </summary>
            public object Clone()
            {
                return Copy();
            }

            /// <summary>
            /// Scalar and game data fields are assigned directly, so both instances point to the
            /// same data objects. Every collection in the clone is its own, so adding to or
            /// removing from one does not affect the other.
            /// </summary>
            public CoreData Copy()
            {
                
                var value = new CoreData();
                value.CharacterLevel = CharacterLevel;
                value.Gender = Gender;
                value.Race = Race;
                value.Subrace = Subrace;
                DictionaryHelper.DeepCopyTo(AllClassLevelData, value.AllClassLevelData);
                value.Culture = Culture;
                value.Background = Background;
                value.Speaker = Speaker;
                value.KnownUnlockables = new List<GameDataObject>(KnownUnlockables);
                value.IsPlayerCharacter = IsPlayerCharacter;
                value.IsHiredAdventurer = IsHiredAdventurer;
                value.IsPartyMember = IsPartyMember; 
                DictionaryHelper.CopyTo(SkillValues, value.SkillValues);

                // Copies element by element into the clone's own six-slot array so the two
                // instances never share attribute storage.
                for (int i = 0; i < BaseAttributes.Length; i++)
                    value.BaseAttributes[i] = BaseAttributes[i];
                value.CharacterStatsData = CharacterStatsData;
                return value;
            }

            /// <summary>
            /// A null skill, or one whose AddAbility is null or empty, leaves the list unchanged.
            /// Every entry with a matching ID is removed. The loop runs backwards so RemoveAt does
            /// not shift unvisited items; for example, matches at indexes 1 and 2 are both removed.
            /// </summary>
            public void RemoveKnownSkill(UnlockableAbility skill)
            {
                if (skill == null) return;
                GameDataObject abilityToRemove = skill.AddAbility;
                if (!DataObject.IsNullOrEmpty(abilityToRemove))
                {
                    for (int i = KnownUnlockables.Count - 1; i >= 0; i--)
                    {
                        if (KnownUnlockables[i].ID == abilityToRemove.ID)
                        {
                            KnownUnlockables.RemoveAt(i);
                        }
                    }
                }
            }


          
            /// <summary>
            /// Returns the live dictionary rather than a copy, so a caller's edits change this
            /// CoreData.
            /// </summary>
            public Dictionary<CharacterClassGameData, CharacterClassLevelData> GetAllClassLevelData()
            {
                return AllClassLevelData;
            }

        }

        public enum EffectType
        {
            Beneficial,
            Hostile,
            All
        }

        public delegate void FatigueLevelChanged(FatigueLevel newlevel);
    }
}
