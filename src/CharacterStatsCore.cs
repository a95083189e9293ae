/*
 * Declares the marker interfaces and the core of CharacterStats: the profile, the initiative
 * delay, the attack events and the class lookups that read per-class level data keyed by class
 * game data. CharacterClassLevelData holds the level and bonus casts that those lookups return.
 * The persistent part keeps experience, timers, cooldowns and ability lists. DamageInfo and
 * CombatEventArgs carry an attack's roll results to the CombatEvent handlers.
 */
using System;
using System.Collections.Generic;
using Game.Combat;
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game
{
    public interface IDisplayName { }

    public interface IGender { }

    public interface IAbilityTooltipContent { }

    public interface IStatusEffectTarget { }

    public interface IAttacker { }

    public interface IHasCharacterClasses { }

    public interface IGameDataSelectionListener { }

    public interface IGameDataOwner { }

    public interface IIcon { }

    public interface IUniqueID { }

    public partial class CharacterStats
    {
        /// <summary>
        /// Handlers get the GameObject that caused the event, and the DamageInfo inside the args.
        /// </summary>
        public delegate void CombatEvent(GameObject source, CombatEventArgs args);

        /// <summary>
        /// The character's profile: classes, attributes, skills and known unlockables.
        /// </summary>
        public CoreData Profile = new CoreData();

        /// <summary>
        /// Set by the combat code; lower acts sooner.
        /// </summary>
        public float InitiativeDelay;

        // Raised by whoever resolves an attack of this character.
        public CombatEvent OnAttackEnter;
        public CombatEvent OnAttackHits;
        public CombatEvent OnAttackMiss;
        public CombatEvent OnKill;

        // BaseAttributes holds Might, Constitution, Dexterity, Perception, Intellect, Resolve.
        public int Dexterity
        {
            get { return Profile.BaseAttributes[2]; }
        }

        public bool HasClass(CharacterClassGameData characterClass)
        {
            // Membership only means an entry exists in AllClassLevelData, so a class stored at
            // level 0 still counts as held.
            return Profile.AllClassLevelData.ContainsKey(characterClass);
        }

        public int GetClassPowerLevel(CharacterClassGameData characterClass)
        {
            CharacterClassLevelData levelData;
            // A class the character lacks gives 0, the same result as holding it at level 0.
            return Profile.AllClassLevelData.TryGetValue(characterClass, out levelData) ? levelData.Level : 0;
        }

        public int GetBonusSpellCasts(CharacterClassGameData characterClass, int spellLevel)
        {
            CharacterClassLevelData levelData;
            // spellLevel counts from 1. For example, with BonusSpellCasts [2, 1], spell level 2
            // reads entry 1 and returns 1, while spell level 3 is past the count and returns 0.
            if (!Profile.AllClassLevelData.TryGetValue(characterClass, out levelData) || spellLevel > levelData.BonusSpellCasts.Count)
            {
                return 0;
            }
            return levelData.BonusSpellCasts[spellLevel - 1];
        }

        private partial class PersistentData
        {
            private int m_experience;
            public int Level;
            private int m_notifiedLevel;
            private float m_fatigueAccrued;
            public bool EvadeEverything;
            public int AttackerToHitRollOverride;
            public float CurrentGrimoireCooldown;
            private float m_detectTimer;
            public float RecoveryTimer;
            private bool m_hasStartingAbilities;
            public Dictionary<Guid, float> ModalCooldownTimers = new Dictionary<Guid, float>();
            private List<Guid> m_talents = new List<Guid>();
            public OnyxInt EmpowerPointsUsed;
            private List<Guid> m_activeProficiencyAbilities = new List<Guid>();
            public List<Guid> AbilityHistory = new List<Guid>();
        }
    }

    /// <summary>
    /// A character's level in one class and its extra casts per spell level (entry 0 is level 1).
    /// </summary>
    public class CharacterClassLevelData : ICloneable
    {
        public int Level;
        public List<int> BonusSpellCasts = new List<int>();

        public object Clone()
        {
            // Copies the list, so a clone's bonus casts can be changed without touching the
            // source's.
            return new CharacterClassLevelData { Level = Level, BonusSpellCasts = new List<int>(BonusSpellCasts) };
        }
    }

    public class DamageInfo
    {
        public AttackBase Attack;
        public bool IsCriticalHit;
        public int RawHitRoll;
        public int AccuracyRating;
        public int DefenseRating;
    }

    public enum DefenseType
    {
        Deflect,
        Fortitude,
        Reflex,
        Will
    }

    public class AttackBase
    {
        public float AnimationHitTime;

        public float GetAnimationHitTime()
        {
            return AnimationHitTime;
        }
    }

    public enum FatigueLevel
    {
        None,
        Minor,
        Major,
        Critical
    }
}

namespace Game.Combat
{
    public class CombatEventArgs : EventArgs
    {
        public DamageInfo Damage;
    }
}
