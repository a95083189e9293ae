/*
 * Tactical event for one actor's turn. Its initiative is read from the actor's stats while no
 * turn-start delay is stored, and an actor without stats sorts last. Active party members spin up
 * faster, skip spin-down on a non-Normal pass, and time out only while a no-pause challenge is
 * enabled, while any other actor times out after ten seconds. Before start, the camera focuses on
 * the actor, and a party member has its current action cancelled and becomes the only selection.
 */
using Game.AI;
using Game.GameData;
using UnityEngine;

namespace Game.TacticalMode
{
    public class TacticalTurnEvent : TacticalEvent
    {
        public PassTurnStyle PassStyle;

        private CharacterStats m_actorStats;
        private float m_turnStartedDelay = float.NaN;

        public TacticalTurnEvent(AIController actor) : base(actor)
        {
            m_actorStats = ComponentUtils.GetComponent<CharacterStats>(actor);
        }

        public override float SpinUpDuration
        {
            get
            {
                if (PartyManager.Instance.IsActivePartyMember(Actor.PartyMember))
                {
                    return 0.1f;
                }

                return 0.75f;
            }
        }

        public override float SpinDownDuration
        {
            get
            {
                // A party member passing in any style other than Normal ends with no spin-down.
                if (PartyManager.Instance.IsActivePartyMember(Actor.PartyMember) && PassStyle != PassTurnStyle.Normal)
                {
                    return 0f;
                }

                return .75f;
            }
        }

        public override float TimeOutDuration
        {
            get
            {
                if (PartyManager.Instance.IsActivePartyMember(Actor))
                {
                    if (GodChallengeGameData.AnyEnabledChallenge(GodChallengeGameData.CannotPausePredicate))
                    {
                        return TacticalModeManager.TimedTurnsDuration;
                    }
                    else
                    {
                        // Falls back to the base value of zero.
                        return base.TimeOutDuration;
                    }
                }
                else
                {
                    return 10f;
                }
            }
        }

        public override float InitiativeDelay
        {
            get
            {
                // NaN marks no stored delay; missing CharacterStats gives float.MaxValue, which
                // sorts after every finite delay.
                if (float.IsNaN(m_turnStartedDelay))
                    return m_actorStats != null ? m_actorStats.InitiativeDelay : float.MaxValue;
                else
                    return m_turnStartedDelay;
            }
        }

        public override void OnPreStart()
        {
            base.OnPreStart();

            CameraControl.Instance.FocusOnObject(Actor.gameObject, 0.5f);

            if (PartyManager.Instance.IsActivePartyMember(Actor.PartyMember))
            {
                GameState.PlayerCharacter.CancelAction(Actor.gameObject);
                PartyManager.Instance.ExclusiveSelectPartyMember(Actor.PartyMember, true);
            }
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
