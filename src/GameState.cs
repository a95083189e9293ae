/*
 * Holds the game's global state in static fields, with events raised on combat end and on reset,
 * and the options object, whose multisample setting notifies listeners when it changes.
 */
using System;
using System.Collections.Generic;
using Onyx;

namespace Game
{
    /// <summary>
    /// The state of the running game that every system reads.
    /// </summary>
    public static class GameState
    {
        public enum ResetStyle
        {
            NewGame,
            LoadGame
        }

        public static readonly GameOption Option = new GameOption();

        /// <summary>
        /// Set by the Player when it wakes.
        /// </summary>
        public static Player PlayerCharacter;

        public static bool InCombat;

        public static readonly OnyxEvent OnCombatEnd = new OnyxEvent();
        public static readonly OnyxEvent<ResetStyle> OnReset = new OnyxEvent<ResetStyle>();
    }

    public class GameOption
    {
        private int m_multiSamples = 1;

        public event Action<int> OnMultiSamplesChanged;

        /// <summary>
        /// Read by GodChallengeGameData.AnyEnabledChallenge; an empty list makes that check return
        /// false.
        /// </summary>
        public readonly List<GameData.GodChallengeGameData> EnabledGodChallenges = new List<GameData.GodChallengeGameData>();

        public int MultiSamples
        {
            get { return m_multiSamples; }
            set
            {
                // Setting the same value again raises no event, so listeners run only on a real
                // change.
                if (m_multiSamples == value) return;
                m_multiSamples = value;
                if (OnMultiSamplesChanged != null) OnMultiSamplesChanged(value);
            }
        }
    }
}
