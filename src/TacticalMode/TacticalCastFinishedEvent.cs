/*
 * Tactical event for an attack intro state, ordered at the given initiative delay plus the
 * attack's animation hit time, with 0.75-second spin-up and spin-down and a half-second camera
 * focus on the actor before it starts.
 */
using Game.AI;

namespace Game.TacticalMode
{
    public class TacticalCastFinishedEvent : TacticalEvent
    {
        public AttackIntroState AttackState;
        private float m_initiativeDelay;

        public TacticalCastFinishedEvent(AttackIntroState attackState, float currentInitiativeDelay)
            : base(attackState.OwnerAI)
        {
            AttackState = attackState;
            m_initiativeDelay = currentInitiativeDelay + attackState.Attack.GetAnimationHitTime();
        }

        public override float SpinUpDuration
        {
            get { return .75f; }
        }

        public override float SpinDownDuration
        {
            get { return .75f; }
        }

        public override float InitiativeDelay
        {
            get
            {
                return m_initiativeDelay;
            }
        }

        /// <summary>
        /// Moves the event in initiative order; under TacticalEventComparer a negative value sorts
        /// it earlier.
        /// </summary>
        public void AdjustInitiativeDelay(float value)
        {
            m_initiativeDelay += value;
        }

        public override void OnPreStart()
        {
            base.OnPreStart();
            CameraControl.Instance.FocusOnObject(Actor.gameObject, .5f);
        }
    }
}
