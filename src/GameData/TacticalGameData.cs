/*
 * Defines tactical mode and god challenge data, with a check of whether any challenge enabled in
 * the current game options meets a predicate such as CannotPausePredicate.
 */
using System;
using System.Linq;

namespace Game.GameData
{
    public enum TacticalMode
    {
        Disabled,
        Enabled
    }

    public class GodChallengeGameData : GameDataObject
    {
        public bool CannotPause;

        public static readonly Func<GodChallengeGameData, bool> CannotPausePredicate = challenge => challenge.CannotPause;

        public static bool AnyEnabledChallenge(Func<GodChallengeGameData, bool> predicate)
        {
            return GameState.Option.EnabledGodChallenges.Any(predicate);
        }
    }
}
