using System.Collections.Generic;
using Game.AI;
using Onyx;
using UnityEngine;

namespace Game
{
    public enum TimeType
    {
        EffectTime,
        GameTime,
        RealTime
    }

    public class PartyManager : SingletonBehavior<PartyManager>
    {
        public readonly List<PartyMemberAI> ActiveParty = new List<PartyMemberAI>();

        // A PartyMemberAI is an AIController, so this answers for both.
        public bool IsActivePartyMember(AIController character)
        {
            return ActiveParty.Contains(character as PartyMemberAI);
        }

        // The flag is for the selection UI, which is not part of this build.
        public void ExclusiveSelectPartyMember(PartyMemberAI member, bool fromTurnStart)
        {
            foreach (var partyMember in ActiveParty)
            {
                partyMember.Selected = partyMember == member;
            }
        }
    }

    public class CameraControl : SingletonBehavior<CameraControl>
    {
        // Nothing is drawn, so the move is made at once rather than over the given time.
        public void FocusOnObject(GameObject target, float time)
        {
            transform.position = target.transform.position;
        }
    }
}
