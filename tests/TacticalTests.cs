/*
 * Tests tactical mode: the manager's time callbacks in and out of combat, saving and loading of
 * its mode, rejection of an unsupported save version, the order of turn events, and how a party
 * member's turn begins. The tests share static state (GameState.InCombat, the enabled god
 * challenges, the time-elapsed subscribers), so each one undoes what it sets before it ends.
 */
using System;
using System.IO;
using Game.AI;
using Game.GameData;
using Game.TacticalMode;
using Onyx;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class TacticalTests
    {
        /// <summary>
        /// Builds an actor for comparer and turn tests: base attribute index 2 takes the dex
        /// argument, InitiativeDelay takes delay, and the controller of type T is added to the same
        /// object.
        /// </summary>
        private static T Actor<T>(int dex, float delay) where T : AIController
        {
            var s = new GameObject("A").AddComponent<CharacterStats>();
            s.Profile.BaseAttributes[2] = dex;
            s.InitiativeDelay = delay;
            return s.gameObject.AddComponent<T>();
        }

        [Fact]
        public void ManagerStopsEffectTimeInCombatAndLoadsMode()
        {
            var m = new GameObject("M").AddComponent<TacticalModeManager>();
            string got = "";
            // Records the first letter of each TimeType the manager reports, so the string shows
            // which time types fired and in what order.
            Action<TimeType, float> cb = (t, dt) => got += t.ToString()[0];
            TacticalModeManager.SubscribeTimeElapsed(null, cb);
            m.Mode = GameData.TacticalMode.Enabled;
            GameState.InCombat = true;
            Time.Frame(0.5f);
            GameState.InCombat = false;
            Time.Frame(0.5f);
            TacticalModeManager.UnsubscribeTimeElapsed(null, cb);
            // Over the two half-second frames the five letters must arrive in exactly this order,
            // and only the frame out of combat advances EffectTime, which leaves it at 0.5 rather
            // than 1.
            Assert.Equal("GREGR", got);
            Assert.Equal(0.5f, m.EffectTime);

            var s = new MemoryStream();
            m.Save(new BinaryWriter(s));
            // The mode is switched off after saving so the assertion can only pass if Load
            // restores Enabled from the stream.
            m.Mode = GameData.TacticalMode.Disabled;
            m.Load(new BinaryReader(new MemoryStream(s.ToArray())), 1);
            Assert.True(TacticalModeManager.IsTacticalModeEnabled);
            GameObject.Destroy(m.gameObject);
        }

        [Fact]
        public void Version2ThrowsAfterRegistering()
        {
            var m = new GameObject("M").AddComponent<TacticalModeManager>();
            Assert.Throws<Exception>(() => m.Load(null, 2));
            // Load throws on version 2 even with a null reader, yet the version is already
            // recorded with SaveLoadManager.
            Assert.Equal(2, SaveLoadManager.GetLoadedVersion(m));
            GameObject.Destroy(m.gameObject);
        }

        [Fact]
        public void TiesGoToNoStatsThenHigherDexterity()
        {
            var c = TacticalEventComparer.Instance;
            var dex12 = new TacticalTurnEvent(Actor<AIController>(12, 1f));
            // A delay of 1 beats a delay of 2 even though 12 dexterity is lower than 18, so delay
            // is compared before dexterity.
            Assert.True(c.Compare(dex12, new TacticalTurnEvent(Actor<AIController>(18, 2f))) < 0);
            Assert.True(c.Compare(new TacticalTurnEvent(Actor<AIController>(15, 1f)), dex12) < 0);
            // A locked event has no stats and still sorts ahead of a character's turn.
            Assert.True(c.Compare(new TacticalTurnLockedEvent(), dex12) < 0);
        }

        [Fact]
        public void PartyTurnFocusesCancelsSelectsAlone()
        {
            var p = new GameObject("P");
            p.AddComponent<Player>();
            p.AddComponent<PartyManager>();
            var cam = p.AddComponent<CameraControl>();
            var a = Actor<PartyMemberAI>(10, 1f);
            var b = Actor<PartyMemberAI>(10, 1f);
            a.transform.position = new Vector3(3f, 0f, 0f);
            // Gives a a current state so the test can show that starting the turn clears it.
            a.BehaviorStack.CurrentBehavior.CurrentState = new AIState();
            b.Selected = true;
            var turn = new TacticalTurnEvent(a) { PassStyle = PassTurnStyle.Immediate };
            turn.OnPreStart();
            Assert.Equal(3f, cam.transform.position.x);
            Assert.Null(a.BehaviorStack.CurrentBehavior.CurrentState);
            Assert.True(a.Selected && !b.Selected);
            // The Immediate pass style leaves no spin-down time.
            Assert.Equal(0f, turn.SpinDownDuration);
            GameState.Option.EnabledGodChallenges.Add(new GodChallengeGameData { CannotPause = true });
            Assert.Equal(5f, turn.TimeOutDuration);
            // The challenge list is static, so the CannotPause entry that produced the 5-second
            // timeout is cleared here.
            GameState.Option.EnabledGodChallenges.Clear();
            GameObject.Destroy(p);
        }
    }
}
