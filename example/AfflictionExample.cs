/*
 * Runs an AfflictionData component through five frames at different time scales and prints its
 * travel-fatigue sound timer after each. It then destroys the host object and reports whether the
 * static Instance and the camp-effect list were cleared.
 */
using System;
using Game;
using UnityEngine;

namespace Example
{
    public static class AfflictionExample
    {
        public static void Run()
        {
            Program.Title("Travel-fatigue sound timer (AfflictionData)");
            var go = new GameObject("Afflictions");
            var data = go.AddComponent<AfflictionData>();
            data.SurvivalCampEffects = new CampEffectList();
            data.TravelFatigueSoundTimer = 0.35f;
            Console.WriteLine("Instance is the new component: " + (AfflictionData.Instance == data));
            // The second frame runs at time scale 0, so its printout shows whether a paused frame
            // moves the timer.
            float[] timeScales = { 1f, 0f, 1f, 1f, 1f };
            foreach (float timeScale in timeScales)
            {
                Time.timeScale = timeScale;
                Time.Frame(0.1f);
                Console.WriteLine("frame of 0.1s at time scale " + timeScale + ": timer " + data.TravelFatigueSoundTimer.ToString("0.00"));
            }
            Time.timeScale = 1f;
            GameObject.Destroy(go);
            Console.WriteLine("after destroy: Instance " + (AfflictionData.Instance == null ? "null" : "set") + ", camp effects " + (data.SurvivalCampEffects == null ? "null" : "set"));
        }
    }
}
