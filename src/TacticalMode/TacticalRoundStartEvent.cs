/*
 * Actorless tactical event with the base's zero delay and durations; lacking stats, it sorts
 * before actor events at equal initiative.
 */
using UnityEngine;

namespace Game.TacticalMode
{
    public class TacticalRoundStartEvent : TacticalEvent
    {
        public TacticalRoundStartEvent()
            : base(null)
        {
        }

        public override void OnStart()
        {
            base.OnStart();
        }

        public override void OnEnd()
        {
            base.OnEnd();
        }
    }
}
