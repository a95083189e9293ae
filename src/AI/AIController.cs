using Onyx;

namespace Game.AI
{
    public class AIController : OnyxBehavior
    {
        // False while the fog of war hides the character.
        public bool IsFogVisible = true;
        public AIBehaviorStack BehaviorStack = new AIBehaviorStack();
        [System.NonSerialized] public readonly OnyxEvent<TimeType, float> OnTimeElapsed = new OnyxEvent<TimeType, float>();

        public PartyMemberAI PartyMember
        {
            get { return this as PartyMemberAI; }
        }
    }

    [System.Serializable]
    public class AIBehaviorStack
    {
        public AIBehavior CurrentBehavior = new AIBehavior();
    }

    [System.Serializable]
    public class AIBehavior
    {
        // What the character is doing now; null when idle.
        [System.NonSerialized] public AIState CurrentState;
    }

    public class AIState
    {
    }

    // The character waits hidden until it emerges.
    public class EmergeLurkState : AIState
    {
    }

    public class AttackIntroState : AIState
    {
        public AIController OwnerAI;
        public AttackBase Attack;
    }

    public enum PassTurnStyle
    {
        Normal,
        Immediate
    }

    // A character the player controls: in the active party while enabled.
    public class PartyMemberAI : AIController
    {
        public bool Selected;

        protected override void OnyxEnable()
        {
            base.OnyxEnable();
            PartyManager.Instance.ActiveParty.Add(this);
        }

        protected override void OnyxDisable()
        {
            base.OnyxDisable();
            // On a scene unload the manager may already be gone.
            if (PartyManager.Instance != null)
            {
                PartyManager.Instance.ActiveParty.Remove(this);
            }
        }
    }
}
