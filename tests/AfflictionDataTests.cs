/*
 * Checks that an added AfflictionData becomes AfflictionData.Instance, counts
 * TravelFatigueSoundTimer down by frame time even with timeScale at 0, and on destruction clears
 * both Instance and its SurvivalCampEffects.
 */
using Game;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class AfflictionDataTests
    {
        [Fact]
        public void TimerCountsDownInUnscaledTimeAndStopsAtZero()
        {
            var go = new GameObject("Afflictions");
            var data = go.AddComponent<AfflictionData>();
            data.TravelFatigueSoundTimer = 0.25f;
            Assert.Same(data, AfflictionData.Instance);

            Time.timeScale = 0f;
            Time.Frame(0.1f);
            Time.timeScale = 1f;
            Assert.Equal(0.15f, data.TravelFatigueSoundTimer, 3);
            // 0.15 - 0.2 leaves -0.05 after this frame, and the next frame keeps -0.05, so the
            // countdown stops once the timer is no longer positive.
            Time.Frame(0.2f);
            Time.Frame(0.2f);
            Assert.Equal(-0.05f, data.TravelFatigueSoundTimer, 3);

            data.SurvivalCampEffects = new CampEffectList();
            GameObject.Destroy(go);
            Assert.Null(AfflictionData.Instance);
            Assert.Null(data.SurvivalCampEffects);
        }
    }
}
