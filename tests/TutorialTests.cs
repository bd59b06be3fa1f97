/*
 * These xUnit tests drive the tutorial through GameHarness by issuing UI commands and checking
 * which popups, texts and saved values result. Open starts a new save at the main menu and opens
 * the tutorial. Until then steps the game in 0.1-second increments, tapping chosen minions or
 * running a step command, until a condition holds or its time budget runs out. The tests cover the
 * full run through the phases and the save flag, the per-phase event counting, leaving via the
 * pause menu, and the countdown dialog's locked OK button.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using Phase = JALRATRA.TutorialManager.Phase;

namespace JALRATRA.Tests
{
    public class TutorialTests
    {
        /// <summary>
        /// Looks up the registered ITutorialManager on every access and casts it to the concrete
        /// type; the cast yields null if it is some other implementation.
        /// </summary>
        static TutorialManager Tutorial => GameHarness.Get<ITutorialManager>() as TutorialManager;

        /// <summary>Starts a new save to the main menu and opens the tutorial as its button does.</summary>
        static GameHarness Open()
        {
            GameHarness game = new GameHarness().StartToMainMenu();
            game.Do("click Buttom_Tutorial", "wait 0.1");
            return game;
        }

        /// <summary>
        /// True once the minion's Enemy has reached the given waypoint index, which is 3 by
        /// default.
        /// </summary>
        static bool Ready(GameObject minion, int wayPoint = 3) { return minion.GetComponent<Enemy>().currentWayPoint >= wayPoint; }

        /// <summary>Plays in steps until the condition holds: taps the minions the rule picks, or runs the step command.</summary>
        static bool Until(GameHarness game, Func<bool> done, Func<GameObject, bool> tap = null, string step = "wait 0.1", float seconds = 90)
        {
            // The counter t grows by 0.1 per pass whatever the step does, so seconds caps the
            // number of passes (the default 90 allows 900) rather than measuring game time. The
            // return re-checks done so the result reflects the state after the last step.
            for (float t = 0; t < seconds && !done(); t += 0.1f)
            {
                if (tap != null)
                    foreach (GameObject m in GameHarness.Minions().Where(tap).ToArray()) game.Tap(m);
                game.Do(step);
            }
            return done();
        }

        /// <summary>
        /// Builds the popup object name from the phase word, e.g. Note("Block") checks
        /// TutorialBlockPopup(Clone).
        /// </summary>
        static bool Note(string name) { return GameHarness.Shown("Tutorial" + name + "Popup(Clone)"); }

        [Fact]
        public void TheTutorialRunsThroughItsPhasesToTheFinishedNoteAndIsSaved()
        {
            using (GameHarness game = Open())
            {
                Assert.True(Note("Attack"));
                // At 2.8 s the tutorial is still in its instruction state; by 3.1 s the gameplay
                // state has switched to fighting.
                game.Do("wait 2.8");
                Assert.Equal(TutorialManager.State.INSTRUCTION, Tutorial.CurrentState);
                game.Do("wait 0.3");
                Assert.Equal(Enumerators.GamePlayState.FIGHT_WITH_MINIONS, GameHarness.Get<IStateManager>().GamePlayState);

                // Pausing hides the attack note, and Continue shows it again.
                game.Do("click Button_Pause");
                Assert.False(Note("Attack"));
                Assert.True(GameHarness.Shown("TutorialPausePopup(Clone)"));
                game.Do("click Button_Continue");
                Assert.True(Note("Attack"));

                // Tapping minions that have reached waypoint 3 leads to the block note; the KO
                // score then reads 5, matching the attack goal of 5 used in the next test.
                Assert.True(Until(game, () => Note("Block"), m => Ready(m)));
                Assert.Equal("5", GameHarness.TextAt("Text_KoScore"));
                // Each step holds at screen point 100,100 for 2 seconds until the power-up note
                // appears.
                Assert.True(Until(game, () => Note("PowerUp"), step: "hold 100 100 2"));
                // The blast reaches the minions that follow when the coloured one is punched near the player.
                Assert.True(Until(game, () => Note("FillKhanage"), m => m.name.Contains("Colored") && Ready(m, 4) && m.transform.position.z < 4));
                // Bomb minions are left untapped while the boss note is awaited.
                Assert.True(Until(game, () => Note("Boss"), m => Ready(m) && !m.name.Contains("Bomb")));

                Assert.True(Until(game, () => GameHarness.Shown("BossGamePage(Clone)/Panel/Placeholder_0")));
                // Waits 1.1 s after the placeholder appears before clicking it.
                game.Do("wait 1.1", "click Placeholder_0");
                Assert.True(Until(game, () => GameHarness.Shown("TutorialFinishedPopup(Clone)"), seconds: 15));
                Assert.Equal(5, GameHarness.Get<IPlayerManager>().GetLives);

                // The finished popup's OK counts down from 5. A click at 0 s leaves the countdown
                // visible at 4.5 s, and OK_Text shows by 5.2 s.
                Assert.Equal("5", GameHarness.TextAt("Button_OK/Countdown_Text"));
                game.Do("click Button_OK", "wait 4.5");
                Assert.True(GameHarness.Shown("Button_OK/Countdown_Text"));
                game.Do("wait 0.7");
                Assert.True(GameHarness.Shown("Button_OK/OK_Text"));
                game.Do("click Button_OK", "wait 1");
                Assert.True(GameHarness.Shown("MainMenuPage(Clone)/Buttom_Play"));
                Assert.False(GameHarness.Shown("MainMenuPage(Clone)/Buttom_Tutorial"));
                // Completion is checked in the JSON save file on disk, not only in memory.
                Assert.True((bool)JObject.Parse(File.ReadAllText(game.SaveFile))["isTutorialCompleted"]);
            }
        }

        [Fact]
        public void EachPhaseCountsOnlyItsOwnEventsToItsGoalAndNoLifeIsLost()
        {
            using (GameHarness game = Open())
            {
                game.Do("wait 3.2");
                // Waits until the fifth full-part image is hidden, then checks that the player
                // still has 5 lives.
                Assert.True(Until(game, () => !GameHarness.Shown("Image_EmptyPart5/Image_FullPart5")));
                Assert.Equal(5, GameHarness.Get<IPlayerManager>().GetLives);

                TutorialManager t = Tutorial;
                // Each Action is bound to this TutorialManager instance through method-group
                // conversion.
                Action hit = t.OnEnemyHit, block = t.OnEnemyBlocked, blast = t.OnEnemyBlownUp, boss = t.OnBossBeatPlayer;
                var phases = new (Phase phase, Action[] counted, int goal, Action[] others, Phase next)[]
                {
                    (Phase.ATTACK, new[] { hit }, 5, new[] { block, blast, boss }, Phase.BLOCK),
                    (Phase.BLOCK, new[] { block }, 3, new[] { hit, blast, boss }, Phase.POWER_UP),
                    (Phase.POWER_UP, new[] { blast }, 1, new[] { hit, block, boss }, Phase.FILL_KHANAGE),
                    (Phase.FILL_KHANAGE, new[] { hit, block }, 15, new[] { blast, boss }, Phase.BOSS),
                    (Phase.BOSS, new[] { boss }, 1, new[] { hit, block, blast }, Phase.FINISHED),
                };
                foreach (var p in phases)
                {
                    t.SetPhase(p.phase);
                    // Waiting 3.1 s lets the phase's intro finish so the tutorial is in PLAYING
                    // when the events are fired.
                    game.Do("wait 3.1");
                    Assert.Equal(TutorialManager.State.PLAYING, t.CurrentState);
                    foreach (Action other in p.others)
                        for (int i = 0; i < 20; i++) other();
                    // Fires goal minus 1 counted events, cycling through them by i % length. For
                    // FILL_KHANAGE, i from 1 to 14 gives 7 blocks (odd i) and 7 hits (even i). For
                    // goals of 1 the loop does not run.
                    for (int i = 1; i < p.goal; i++) p.counted[i % p.counted.Length]();
                    game.Do("wait 0.1");
                    Assert.Equal(p.phase, t.CurrentPhase);
                    // The final counted event reaches the goal, so the phase must now be the next
                    // one.
                    p.counted[0]();
                    game.Do("wait 0.1");
                    Assert.Equal(p.next, t.CurrentPhase);
                }
                Assert.True(GameHarness.Data.isTutorialCompleted);
            }
        }

        [Fact]
        public void ThePausePopupsMainMenuLeavesTheTutorialUnfinished()
        {
            using (GameHarness game = Open())
            {
                game.Do("click Button_Pause", "click Panel_Music/Button_Off");
                // Pause sets the time scale to 0, and turning the music off stores a volume of 0.
                Assert.Equal(0f, Time.timeScale);
                Assert.Equal(0f, GameHarness.Data.volumeMusic);
                game.Do("click Button_MainMenu", "wait 1");
                // Going to the main menu restores the time scale to 1 and ends the tutorial
                // without marking it completed.
                Assert.Equal(1f, Time.timeScale);
                Assert.False(Tutorial.IsActive);
                Assert.True(GameHarness.Shown("MainMenuPage(Clone)/Buttom_Tutorial"));
                Assert.False(GameHarness.Data.isTutorialCompleted);
            }
        }

        [Fact]
        public void TheCountdownDialogsOkStaysLockedForItsMinimumTime()
        {
            using (GameHarness game = Open())
            {
                int clicks = 0;
                CountdownMessageDialog dialog = CountdownMessageDialog.Instance;
                // Counts OK clicks that get through to the dialog's event.
                dialog.OnClickEvent += () => clicks++;
                game.Do("wait 3.5");
                GameHarness.Get<IUIManager>().ShowPopup(Enumerators.UIElementEnum.POPUP_COUNTDOWN_MESSAGE_BOX);
                game.Do("wait 0.1");
                Assert.Equal("3", GameHarness.TextAt("CountdownMessageDialog(Clone)/Button_OK/Countdown_Text"));
                // A click at about 2.9 s of the 3-second countdown leaves the countdown showing
                // and raises no event.
                game.Do("wait 2.8", "click CountdownMessageDialog(Clone)/Button_OK");
                Assert.True(GameHarness.Shown("CountdownMessageDialog(Clone)/Button_OK/Countdown_Text"));
                Assert.Equal(0, clicks);
                game.Do("wait 0.3");
                Assert.True(GameHarness.Shown("CountdownMessageDialog(Clone)/Button_OK/OK_Text"));
                // Left open a while before OK is clicked.
                game.Do("wait 3.5", "click CountdownMessageDialog(Clone)/Button_OK");
                Assert.False(GameHarness.Shown("CountdownMessageDialog(Clone)"));
                Assert.Equal(1, clicks);

                // Shown again, it counts its full time down afresh.
                GameHarness.Get<IUIManager>().ShowPopup(Enumerators.UIElementEnum.POPUP_COUNTDOWN_MESSAGE_BOX);
                // A click right after reopening is ignored, because the countdown restarts rather
                // than staying unlocked.
                game.Do("wait 0.1", "click CountdownMessageDialog(Clone)/Button_OK");
                Assert.True(GameHarness.Shown("CountdownMessageDialog(Clone)/Button_OK/Countdown_Text"));
                Assert.Equal(1, clicks);
            }
        }
    }
}
