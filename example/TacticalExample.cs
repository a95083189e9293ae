/*
 * Builds a player, a party manager, a camera, a tactical mode manager and three characters. The
 * first part checks time-elapsed subscriptions, the tactical-combat state in and out of combat,
 * the seconds-to-rounds conversion, and binary and JSON save and load. The second part sorts a
 * mixed list of turn, cast-finished, round-start and turn-locked events with
 * TacticalEventComparer. It then changes delays and pass styles and checks pre-start effects,
 * visibility and the active party.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Game;
using Game.AI;
using Game.GameData;
using Game.TacticalMode;
using Newtonsoft.Json;
using Onyx;
using UnityEngine;

namespace Example
{
    public static class TacticalExample
    {
        /// <summary>
        /// Places the object on the x axis and writes dexterity into BaseAttributes index 2, the
        /// slot the printouts read as Dexterity. It sets the initiative delay before the AI
        /// component is added.
        /// </summary>
        private static T Character<T>(string name, int dexterity, float delay, float x) where T : AIController
        {
            var go = new GameObject(name);
            go.transform.position = new Vector3(x, 0f, 0f);
            var stats = go.AddComponent<CharacterStats>();
            stats.Profile.BaseAttributes[2] = dexterity;
            stats.InitiativeDelay = delay;
            return go.AddComponent<T>();
        }

        public static void Run()
        {
            Program.Title("Tactical mode manager (TacticalModeManager)");
            new GameObject("Player").AddComponent<Player>();
            new GameObject("PartyManager").AddComponent<PartyManager>();
            var camera = new GameObject("Camera").AddComponent<CameraControl>();
            var manager = new GameObject("TacticalModeManager").AddComponent<TacticalModeManager>();
            var eder = Character<PartyMemberAI>("Eder", 14, 2f, 1f);
            var aloth = Character<PartyMemberAI>("Aloth", 16, 2f, 2f);
            var ogre = Character<AIController>("Ogre", 10, 1f, 5f);

            Action<TimeType, float> env = (type, dt) => Console.WriteLine("  environment " + type + " +" + dt);
            Action<TimeType, float> own = (type, dt) => Console.WriteLine("  Ogre's own " + type + " +" + dt);
            // env is subscribed with a null character and own with the Ogre. Each handler prints
            // the time type and the amount it receives.
            TacticalModeManager.SubscribeTimeElapsed(null, env);
            TacticalModeManager.SubscribeTimeElapsed(ogre, own);
            manager.Mode = TacticalMode.Enabled;
            foreach (bool inCombat in new[] { false, true })
            {
                GameState.InCombat = inCombat;
                // A 0.2 second frame at time scale 0.5, run both out of and in combat, lets the
                // handlers' amounts and the effect time be compared between the two cases.
                Time.timeScale = 0.5f;
                Console.WriteLine("in combat " + inCombat + ", mode on " + TacticalModeManager.IsTacticalModeEnabled + ": IsInTacticalCombat() " + manager.IsInTacticalCombat()
                    + ", null character " + manager.IsInTacticalCombat((GameObject)null) + "; frame of 0.2s at time scale 0.5:");
                Time.Frame(0.2f);
                Console.WriteLine("  effect time " + manager.EffectTime);
            }
            Time.timeScale = 1f;
            // Triggering the Ogre's OnTimeElapsed directly shows which handlers receive time that
            // belongs to the Ogre alone.
            ogre.OnTimeElapsed.Trigger(TimeType.EffectTime, 5f);
            TacticalModeManager.UnsubscribeTimeElapsed(null, env);
            TacticalModeManager.UnsubscribeTimeElapsed(ogre, own);
            Time.Frame(0.2f);
            ogre.OnTimeElapsed.Trigger(TimeType.EffectTime, 5f);
            Console.WriteLine("after unsubscribing, a frame and the Ogre's time printed nothing");
            // SecondsToRounds gets a long, a short, a zero and a negative duration, showing its
            // rounding and edge cases.
            Console.WriteLine("rounds for 12s, 0.5s, 0s, -3s: " + string.Join(", ", new[] { 12f, 0.5f, 0f, -3f }.Select(TacticalModeManager.SecondsToRounds)));

            var stream = new MemoryStream();
            // Both saves are taken while the mode is Enabled, and the mode is then set to
            // Disabled, so each load can be seen restoring it.
            manager.Save(new BinaryWriter(stream));
            var json = new StringBuilder();
            manager.SaveJson(json);
            manager.Mode = TacticalMode.Disabled;
            Console.WriteLine("saved " + json + ", set Disabled: enabled " + TacticalModeManager.IsTacticalModeEnabled + ", in tactical combat " + manager.IsInTacticalCombat());
            stream.Position = 0;
            manager.Load(new BinaryReader(stream), 1);
            Console.WriteLine("loaded version 1: mode " + manager.Mode);
            manager.LoadJson(new JsonTextReader(new StringReader(json.ToString())));
            Console.WriteLine("LoadJson: mode " + manager.Mode + ", registered version " + SaveLoadManager.GetLoadedVersion(manager));
            try
            {
                stream.Position = 0;
                // A load with version 2 is expected to throw. The catch prints the message and the
                // version SaveLoadManager recorded, showing whether the failed load changed it.
                manager.Load(new BinaryReader(stream), 2);
            }
            catch (Exception e)
            {
                Console.WriteLine("wrong input, version 2: " + e.Message + " (registered version " + SaveLoadManager.GetLoadedVersion(manager) + ")");
            }
            // Combat is cleared so the event checks below run outside combat.
            GameState.InCombat = false;

            Program.Title("Tactical events (TacticalEventComparer, turn, cast-finished, round-start, turn-locked)");
            var ederTurn = new TacticalTurnEvent(eder);
            var ogreTurn = new TacticalTurnEvent(ogre);
            var cast = new TacticalCastFinishedEvent(new AttackIntroState { OwnerAI = ogre, Attack = new AttackBase { AnimationHitTime = 0.5f } }, 1.5f);
            var statless = new TacticalTurnEvent(new GameObject("Statue").AddComponent<AIController>());
            var events = new TacticalEvent[] { statless, ederTurn, new TacticalTurnEvent(aloth), ogreTurn, cast, new TacticalRoundStartEvent(), new TacticalTurnLockedEvent() }.ToList();
            Action print = () =>
            {
                // print sorts the list in place with the comparer each time it runs. Each entry
                // shows its delay and, when it has stats, the actor's dexterity.
                events.Sort(TacticalEventComparer.Instance);
                Console.WriteLine("  " + string.Join(", ", events.Select(e => e + " " + e.InitiativeDelay + (e.ActorStats != null ? " dex " + e.ActorStats.Dexterity : ""))));
            };
            Console.WriteLine("sorted (the Statue has no stats: wrong input, it goes last):");
            print();
            // The Ogre's delay was 1, against 2 for Eder and Aloth. Raising it to 2 makes a
            // three-way tie with dexterity 10, 14 and 16, and the cast moves 1.5 earlier, so the
            // second sort shows how ties break.
            ogre.GetComponent<CharacterStats>().InitiativeDelay = 2f;
            cast.AdjustInitiativeDelay(-1.5f);
            Console.WriteLine("Ogre's delay now 2, cast moved 1.5 earlier:");
            print();
            foreach (var style in new[] { PassTurnStyle.Normal, PassTurnStyle.Immediate })
            {
                ederTurn.PassStyle = ogreTurn.PassStyle = style;
                Console.WriteLine("pass " + style + ": Eder spin up/down/time-out " + ederTurn.SpinUpDuration + "/" + ederTurn.SpinDownDuration + "/" + ederTurn.TimeOutDuration
                    + ", Ogre " + ogreTurn.SpinUpDuration + "/" + ogreTurn.SpinDownDuration + "/" + ogreTurn.TimeOutDuration);
            }
            // Every god challenge in the data is enabled for this one printout and cleared right
            // after it.
            GameState.Option.EnabledGodChallenges.AddRange(GameDataManager.GetGameDataObjects<GodChallengeGameData>());
            Console.WriteLine("with god challenge " + GameState.Option.EnabledGodChallenges[0].DebugName + ": Eder time-out " + ederTurn.TimeOutDuration + ", Ogre " + ogreTurn.TimeOutDuration);
            GameState.Option.EnabledGodChallenges.Clear();

            // Eder gets a current AI state and Aloth is selected first, so the printout shows
            // whether the pre-start moves the camera, cancels Eder's action and changes the
            // selection.
            eder.BehaviorStack.CurrentBehavior.CurrentState = new AIState();
            aloth.Selected = true;
            ederTurn.OnPreStart();
            Console.WriteLine("Eder's turn pre-start: camera at " + camera.transform.position + ", Eder's action " + (eder.BehaviorStack.CurrentBehavior.CurrentState == null ? "cancelled" : "kept")
                + ", selected: " + string.Join(", ", PartyManager.Instance.ActiveParty.Where(p => p.Selected).Select(p => p.name)));
            cast.OnPreStart();
            Console.WriteLine("cast pre-start: camera at " + camera.transform.position);
            // The Ogre is hidden in fog and put into an emerge-lurk state before the obscured and
            // visible checks.
            ogre.IsFogVisible = false;
            ogre.BehaviorStack.CurrentBehavior.CurrentState = new EmergeLurkState();
            foreach (var e in new TacticalEvent[] { ederTurn, ogreTurn, new TacticalTurnLockedEvent() })
            {
                Console.WriteLine(e + ": obscured " + e.IsObscured + ", visible " + e.IsVisible);
            }
            aloth.enabled = false;
            Console.WriteLine("Aloth disabled: active party " + string.Join(", ", PartyManager.Instance.ActiveParty.Select(p => p.name)));
        }
    }
}
