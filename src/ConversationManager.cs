// Stand-in: the game's conversation system is not here; it logs the conversation it was asked to
// start.
using System;
using Onyx;
using UnityEngine;

namespace Game
{
    public class ConversationManager : SingletonBehavior<ConversationManager>
    {
        public void StartConversation(Guid conversation, GameObject speaker)
        {
            Debug.Log("ConversationManager: start conversation " + conversation + " with " + speaker.name);
        }
    }
}
