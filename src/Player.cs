using Onyx;

namespace Game
{
    /// <summary>
    /// The player's component; it makes itself the game's player character when it wakes.
    /// </summary>
    public class Player : OnyxBehavior
    {
        protected override void OnyxAwake()
        {
            base.OnyxAwake();
            GameState.PlayerCharacter = this;
        }

        public void CancelAction(UnityEngine.GameObject character)
        {
            character.GetComponent<Game.AI.AIController>().BehaviorStack.CurrentBehavior.CurrentState = null;
        }
    }
}
