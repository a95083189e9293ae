// ExecuteScript is a stand-in: the game's scripting system is not here, so it logs the script it
// was asked to run.
using System;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Runs the scripts set on its GameObject for the game's events.
    /// </summary>
    public class ScriptEvent : MonoBehaviour
    {
        public enum ScriptEvents
        {
            OnTalkingItemKill,
            OnTalkingItemEquip,
            OnTalkingItemUnequip
        }

        public void ExecuteScript(ScriptEvents scriptEvent)
        {
            Debug.Log("ScriptEvent: run " + scriptEvent + " on " + name);
        }
    }

    /// <summary>
    /// Names the script events a component raises.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ScriptEventTypeAttribute : Attribute
    {
        public ScriptEvent.ScriptEvents[] Events;

        public ScriptEventTypeAttribute(params ScriptEvent.ScriptEvents[] events)
        {
            Events = events;
        }
    }
}
