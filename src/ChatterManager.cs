// Stand-in: the game's chatter system (sound sets, voices) is not here; it logs the chatter it was
// asked to start.
using Onyx;
using UnityEngine;

namespace Game
{
    public enum ChatterEventType
    {
        Kill,
        AttackGrunt,
        CriticalHit,
        CriticalMiss
    }

    public class ChatterManager : SingletonBehavior<ChatterManager>
    {
        public void StartSoundSetChatter(ChatterEventType type, GameObject speaker, bool forced)
        {
            Debug.Log("ChatterManager: start " + type + " chatter for " + speaker.name);
        }
    }
}
