/*
 * Passes through Unity's frame time, which ignores timeScale.
 */
using UnityEngine;

namespace Game.Util
{
    public static class TimeController
    {
        public static float UnscaledDeltaTime
        {
            get { return Time.unscaledDeltaTime; }
        }
    }
}
