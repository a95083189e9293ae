/*
 * Actorless tactical event that is never visible, otherwise keeping the base's zero delay and
 * durations.
 */
using UnityEngine;

namespace Game.TacticalMode
{
    public class TacticalTurnLockedEvent : TacticalEvent
    {
        public TacticalTurnLockedEvent() : base(null)
        {
        }

        public override bool IsVisible
        {
            get
            {
                return false;
            }
        }
    }
}
