using System.Collections.Generic;

namespace Game.TacticalMode
{
    public class TacticalEventComparer : IComparer<TacticalEvent>
    {
        public static readonly TacticalEventComparer Instance = new TacticalEventComparer();

        public int Compare(TacticalEvent x, TacticalEvent y)
        {
            var initiativeX = x.InitiativeDelay;
            var initiativeY = y.InitiativeDelay;

            // Lower delay goes first; on a tie, events without stats go first, then higher
            // Dexterity.
            if (initiativeX != initiativeY)
            {
                return initiativeX.CompareTo(initiativeY);
            }
            else
            {
                // If there is no stats, treat the entity as dead by pushing it to the front of the queue.
                // When there is no stats, we expect it is a specific visual entity being shown that we don't want to wait to remove.
                if (y.ActorStats == null && x.ActorStats == null) return 0;
                if (y.ActorStats == null) return 1;
                if (x.ActorStats == null) return -1;

                // Within the same round, characters break ties by descending Dexterity score
                return (y.ActorStats.Dexterity.CompareTo(x.ActorStats.Dexterity));
            }
        }
    }
}
