/*
 * Abstract base for tactical-mode events, holding the acting AI controller and its CharacterStats,
 * looked up once at construction. Subclasses override the initiative delay used for ordering and
 * the time-out, spin-up and spin-down durations, all zero by default, plus hooks for pre-start,
 * start, update and end.
 */
using Game.AI;
using Game.GameData;
using System;

namespace Game.TacticalMode
{
    [Serializable]
    public abstract class TacticalEvent
    {
        public readonly AIController Actor;
        public readonly CharacterStats ActorStats;

        public TacticalEvent(AIController actor)
        {
            Actor = actor;
            ActorStats = ComponentUtils.GetComponent<CharacterStats>(actor);
        }

        public virtual float InitiativeDelay
        {
            get { return 0; }
        }

        public virtual float TimeOutDuration
        {
            get { return 0; }
        }

        public virtual float SpinUpDuration
        {
            get { return 0; }
        }

        public virtual float SpinDownDuration
        {
            get { return 0; }
        }

        public bool IsObscured
        {
            // False with no actor; true only for an actor that is not visible through fog.
            get { return Actor != null && !Actor.IsFogVisible; }
        }

        public virtual bool IsVisible
        {
            // Any missing link in the actor's behaviour chain counts as visible; only an actor
            // whose current state is EmergeLurkState is hidden.
            get { return Actor == null || Actor.BehaviorStack == null || Actor.BehaviorStack.CurrentBehavior == null || Actor.BehaviorStack.CurrentBehavior.CurrentState == null || !(Actor.BehaviorStack.CurrentBehavior.CurrentState is EmergeLurkState); }
        }

        public bool IsActive { get; set; }

        public virtual void OnPreStart() { }

        public virtual void OnStart() { }

        public virtual void OnUpdate() { }

        public virtual void OnEnd() { }

        public override string ToString()
        {
            if (Actor != null)
            {
                return GetType().Name + " (" + Actor.name + ")";
            }
            else
            {
                return GetType().Name;
            }
        }
    }
}
