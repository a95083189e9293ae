/*
 * Scene component with a static instance that holds survival camp effects and a travel-fatigue
 * sound timer. While the timer is positive it counts down each frame in unscaled time, so it may
 * end slightly below zero.
 */
using Onyx;
using Game.Util;
using UnityEngine;

namespace Game
{
    public class AfflictionData : MonoBehaviour
    {
        [HideInInspector]
        public float TravelFatigueSoundTimer;

        static public AfflictionData Instance { get; private set; }

        public CampEffectList SurvivalCampEffects;

        void Awake()
        {
            Instance = this;
        }

        void Update()
        {
            if(TravelFatigueSoundTimer > 0f)
            {
                TravelFatigueSoundTimer -= TimeController.UnscaledDeltaTime;
            }
        }

        void OnDestroy()
        {
            // Cleared only if it still points here, so another instance set in its own Awake is
            // kept.
            if (Instance == this) Instance = null;
            ComponentUtils.NullOutObjectReferences(this);
        }
    }
}
