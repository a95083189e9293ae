using Game.AI;
using Onyx;
using UnityEngine;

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

        public PlayerInventory Inventory
        {
            get { return GetComponent<PlayerInventory>(); }
        }

        public bool CanAfford(int cost)
        {
            return Inventory.Money >= cost;
        }

        public void CancelAction(GameObject character)
        {
            character.GetComponent<AIController>().BehaviorStack.CurrentBehavior.CurrentState = null;
        }
    }
}
