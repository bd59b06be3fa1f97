/*
 * Plays whole fights through scripted player commands and checks the rules for waves, spawn
 * delays, boss health, lives, revives, gems, power-ups, bombs and experience levels. Most tests
 * begin with Fight, which loads a save with the tutorial done and clicks through the menu and
 * loadout into the first wave. Enemies, Player and State call GameHarness.Get on each access, so
 * they resolve the managers of the current run. Until advances time in 0.1 s steps and is the
 * usual way to wait for a condition. Tests also write manager fields such as KilledEnemies and
 * CurrentWaveNumber directly to skip ahead.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace JALRATRA.Tests
{
    public class FightTests
    {
        /// <summary>
        /// Seven gems let the first pay-now revive, which costs 5, succeed and leave 2; the second
        /// pay-now costs 10 and fails. One health and one shield power-up are available for the
        /// power-up tests.
        /// </summary>
        const string Save = "{\"isTutorialCompleted\":true,\"isFirstStart\":false,\"gems\":7,\"currentHealthUpPowerup\":1,\"currentShieldUpPowerup\":1}";

        static IEnemyManager Enemies => GameHarness.Get<IEnemyManager>();
        static IPlayerManager Player => GameHarness.Get<IPlayerManager>();
        static IStateManager State => GameHarness.Get<IStateManager>();

        /// <summary>Starts to the main menu and into the fight through the loadout's Play.</summary>
        static GameHarness Fight(string save = Save)
        {
            GameHarness game = new GameHarness(save).StartToMainMenu();
            // The last click is qualified by the popup path, so it targets the Play button inside
            // LoadOutPowerUpPopup(Clone).
            game.Do("click Buttom_Play", "wait 0.1", "click Buttom_Next", "click LoadOutPowerUpPopup(Clone)/Buttom_Play", "wait 0.1");
            return game;
        }

        /// <summary>
        /// A minion counts as in reach of a punch once its waypoint index is 3 or more; the runner
        /// tests pick waypoint 4, the last leg before the player.
        /// </summary>
        static bool Punchable(GameObject minion) { return minion.GetComponent<Enemy>().currentWayPoint >= 3; }

        /// <summary>Runs the game in steps of 0.1 s until the condition holds, punching the ready minions if asked.</summary>
        static bool Until(GameHarness game, Func<bool> done, float seconds = 60, bool punch = false)
        {
            // The condition is checked before each step, so one that already holds costs no time.
            // With the default 60 s the loop runs at most about 600 steps, and the final done()
            // reports whether the condition held when time ran out.
            for (float t = 0; t < seconds && !done(); t += 0.1f)
            {
                if (punch)
                    foreach (GameObject m in GameHarness.Minions().Where(m => Punchable(m) && !m.name.Contains("Bomb")).ToArray()) game.Tap(m);
                game.Do("wait 0.1");
            }
            return done();
        }

        static GameObject First(GameHarness game, Func<GameObject, bool> which, bool punch = false)
        {
            // Waits up to 60 s and asserts that a match appeared, so a missing minion fails here
            // with a clear assertion and not inside First.
            Assert.True(Until(game, () => GameHarness.Minions().Any(which), 60, punch));
            return GameHarness.Minions().First(which);
        }

        static void Die(GameHarness game)
        {
            // Waits for lives to reach zero, then up to 3 s for the revive popup, which is the
            // point where each revive test continues.
            Assert.True(Until(game, () => Player.GetLives == 0));
            Assert.True(Until(game, () => GameHarness.Shown("WatchAnAdToContinuePopup(Clone)"), 3));
        }

        /// <summary>
        /// Checks that the full image of life pip n is present; the tests show that losing one of 5
        /// lives clears pip 5 and leaves pip 4 full.
        /// </summary>
        static bool Pip(int n) { return GameHarness.Shown("Image_EmptyPart" + n + "/Image_FullPart" + n); }

        [Fact]
        public void AFightRunsFromTheFirstPunchToGameOverAndIsSaved()
        {
            using (GameHarness game = Fight())
            {
                // The first wave opens with the before-wave popup, and a tap anywhere dismisses
                // it.
                Assert.True(GameHarness.Shown("BeforeWaveStartPopUp(Clone)/Text_BossText"));
                game.Do("tap 5 5");
                Assert.False(GameHarness.Shown("BeforeWaveStartPopUp(Clone)"));

                GameObject minion = First(game, Punchable);
                game.Tap(minion);
                // One punch gives a KO score of 1, fills Slider_Khanage to 1 and removes the
                // minion from the enemy list.
                Assert.Equal("1", GameHarness.TextAt("Text_KoScore"));
                Assert.Equal(1f, PlayerHost.Find("Slider_Khanage").GetComponent<Slider>().value);
                Assert.DoesNotContain(minion, GameHarness.Minions());

                // A minion that is not punched reaches the player and takes a life, so lives go
                // from 5 to 4 and pip 5 empties.
                Assert.True(Until(game, () => Player.GetLives == 4));
                Assert.False(Pip(5));
                Assert.True(Pip(4));

                Die(game);
                // Watching the ad restores all 5 lives and closes the popup.
                game.Do("click Button_Watch");
                Assert.Equal(5, Player.GetLives);
                Assert.True(Pip(5));
                Assert.False(GameHarness.Shown("WatchAnAdToContinuePopup(Clone)"));

                Die(game);
                // The ad can be watched again on a later death.
                Assert.True(PlayerHost.Find("Button_Watch").GetComponent<Button>().interactable);
                // The second death asks 5 gems, so paying leaves 7 - 5 = 2; the third asks 10, so
                // paying with 2 gems leaves lives at 0 and the popup stays up.
                Assert.Equal("5", GameHarness.TextAt("Panel_GiveGems/Text_GemsScore"));
                game.Do("click Button_PayNow");
                Assert.Equal(5, Player.GetLives);
                Assert.Equal(2, Player.GetGems);

                Die(game);
                Assert.Equal("10", GameHarness.TextAt("Panel_GiveGems/Text_GemsScore"));
                game.Do("click Button_PayNow");
                Assert.Equal(0, Player.GetLives);
                Assert.True(GameHarness.Shown("WatchAnAdToContinuePopup(Clone)"));
                // Measured from this point, the popup turns into GameOverPopup after more than 9.5
                // s and no later than 10.5 s.
                game.Do("wait 9.5");
                Assert.False(GameHarness.Shown("GameOverPopup(Clone)"));
                game.Do("wait 1");
                Assert.True(GameHarness.Shown("GameOverPopup(Clone)"));
                Assert.False(GameHarness.Shown("WatchAnAdToContinuePopup(Clone)"));

                // The results show one KO and no boss KO, and the save file on disk already holds
                // the totals, including the 2 gems left after paying 5.
                Assert.Equal("LEVEL 1", GameHarness.TextAt("Text_LevelNumber"));
                Assert.Equal("1/500", GameHarness.TextAt("Text_LevelScore"));
                Assert.Equal("1", GameHarness.TextAt("Text_KoSScore"));
                Assert.Equal("0", GameHarness.TextAt("Text_BossKoSValue"));
                Assert.Equal("0", GameHarness.TextAt("Text_GainedScore"));
                Assert.Matches(@"^\d+:\d\d$", GameHarness.TextAt("Text_TimeScore"));
                JObject saved = JObject.Parse(File.ReadAllText(game.SaveFile));
                Assert.Equal(1, (int)saved["ko"]);
                Assert.Equal(1, (int)saved["expirience"]);
                Assert.Equal(2, (int)saved["gems"]);
                Assert.Equal(1, (int)saved["gameBestKO"]);

                game.Do("click Button_MainMenu", "wait 1");
                Assert.Equal("KO: 1", GameHarness.TextAt("Text_GloveScore"));
            }
        }

        [Fact]
        public void APressHeldAsTheNextWaveStartsLeavesTheBeforeWaveNoteUpUntilANewTap()
        {
            using (GameHarness game = Fight())
            {
                Enemies.KilledEnemies = 30;
                // With KilledEnemies at wave 1's size of 30, the boss page follows the popup. Two
                // clicks on Placeholder_0 start the boss round, taps continue until the time scale
                // drops to 0 (at most 300 taps), and Placeholder_3 continues. A 0.5 s hold then
                // runs across the start of the next wave.
                game.Do("tap 5 5", "wait 0.1", "click Placeholder_0", "wait 1.1", "click Placeholder_0");
                for (int i = 0; i < 300 && Time.timeScale > 0; i++) game.Do("tap 640 300");
                game.Do("wait 1.1", "click Placeholder_3", "hold 5 5 0.5");
                // The held press must not dismiss the new wave's popup; only the fresh tap after
                // it does.
                Assert.True(GameHarness.Shown("BeforeWaveStartPopUp(Clone)/Text_BossText"));
                game.Do("tap 5 5");
                Assert.False(GameHarness.Shown("BeforeWaveStartPopUp(Clone)"));
            }
        }

        [Theory]
        [InlineData(1, 30, 1.5f, 35)]
        [InlineData(2, 40, 1.25f, 38)]
        [InlineData(9, 100, 0.65f, 61)]
        [InlineData(16, 156, 0.3f, 66)]
        public void EachWaveHasItsSizeSpawnDelayAndBossHealth(int wave, int size, float delay, int bossHealth)
        {
            using (GameHarness game = Fight())
            {
                Enemies.CurrentWaveNumber = wave;
                List<float> spawns = new List<float>();
                // Each "wait 0" advances one frame, and any rise in the minion count records a
                // spawn time, until three spawn times are known.
                for (int count = GameHarness.Minions().Count; spawns.Count < 3; count = GameHarness.Minions().Count)
                {
                    game.Do("wait 0");
                    if (GameHarness.Minions().Count > count) spawns.Add(Time.time);
                }
                // The gap between the second and third spawn may come 0.01 s early or up to two
                // frames late. For example, wave 1 expects 1.5 s, so the gap must lie between 1.49
                // and 1.5 + 2 * FrameStep.
                Assert.InRange(spawns[2] - spawns[1], delay - 0.01f, delay + 2 * Runtime.FrameStep);

                // One kill short of the wave size keeps the minion fight. Reaching the size
                // switches to the boss, whose lives match the data, for example 35 on wave 1 and
                // 66 on wave 16.
                Enemies.KilledEnemies = size - 1;
                game.Do("wait 0.1");
                Assert.Equal(Enumerators.GamePlayState.FIGHT_WITH_MINIONS, State.GamePlayState);
                Enemies.KilledEnemies = size;
                game.Do("wait 0.1");
                Assert.Equal(Enumerators.GamePlayState.FIGHT_WITH_BOSS, State.GamePlayState);
                Assert.True(GameHarness.Shown("BossGamePage(Clone)/Panel/Placeholder_0"));
                Assert.Equal(bossHealth, Enemies.GetBossLives);
            }
        }

        [Fact]
        public void KillsThatPassTheWaveSizeInOneFrameStillBringTheBoss()
        {
            using (GameHarness game = Fight())
            {
                // 31 kills jump past wave 1's size of 30 in a single step, so the boss must come
                // when the count reaches or passes the size, not only on equality.
                Enemies.KilledEnemies = 31;
                game.Do("wait 0.1");
                Assert.Equal(Enumerators.GamePlayState.FIGHT_WITH_BOSS, State.GamePlayState);
            }
        }

        [Fact]
        public void AFastWaveSendsMoreThanTenMinionsOfAKindEachOnce()
        {
            using (GameHarness game = Fight())
            {
                Enemies.CurrentWaveNumber = 16;
                // Distinct compares object references here, so the second assertion proves that no
                // minion object is listed twice even after more than ten of one kind have spawned.
                Assert.True(Until(game, () => GameHarness.Minions().Distinct().Count(m => m.name == "CaneloMinion") > 10, 8));
                Assert.Equal(GameHarness.Minions().Count, GameHarness.Minions().Distinct().Count());
            }
        }

        [Fact]
        public void StoppingAHandlersTimersStopsEveryOneOfThemAlsoBackToBack()
        {
            using (GameHarness game = new GameHarness().Start())
            {
                int fired = 0;
                // The same delegate is added twice; one StopTimer call with it must remove both
                // entries, so nothing fires after the 0.5 s delays pass.
                OnTimerHandler count = p => fired++;
                ITimerManager timers = GameHarness.Get<ITimerManager>();
                timers.AddTimer(count, null, 0.5f);
                timers.AddTimer(count, null, 0.5f);
                timers.StopTimer(count);
                game.Do("wait 1");
                Assert.Equal(0, fired);
            }
        }

        [Fact]
        public void ClearingWaveOneBringsTheBossAndEnoughTapsBeatHimForAGem()
        {
            using (GameHarness game = Fight())
            {
                // On wave 1 the runner on the last leg moves at 6.125; on the next wave the runner
                // is a MannyMinion at 7.25.
                GameObject runner = First(game, m => m.GetComponent<Enemy>().currentWayPoint == 4);
                Assert.Equal(6.125f, runner.GetComponent<Enemy>().speed);
                // 29 kills plus this punch make 30, wave 1's size, so the boss page appears and
                // the time scale stops at 0.
                Enemies.KilledEnemies = 29;
                game.Tap(runner);
                game.Do("wait 0.1");
                Assert.True(GameHarness.Shown("BossGamePage(Clone)/Panel/Placeholder_0"));
                Assert.Equal(0f, Time.timeScale);
                // The first click on Placeholder_0 leaves the page shown; the click after 1.1 s
                // closes it and starts the round with the combo display at 35, wave 1's boss
                // health.
                game.Do("click Placeholder_0");
                Assert.True(GameHarness.Shown("Placeholder_0"));
                game.Do("wait 1.1", "click Placeholder_0");
                Assert.False(GameHarness.Shown("BossGamePage(Clone)"));
                Assert.Equal("35", GameHarness.TextAt("Text_ComboScore"));

                // Each of the 40 taps adds one to the combo. The round then runs out on its own,
                // and 40 beats 35, so no life is lost.
                for (int i = 0; i < 40; i++) game.Do("tap 640 300");
                Assert.Equal("40", GameHarness.TextAt("Text_ComboScore"));
                // A winning combo stands though the tapping stops before the round ends.
                Assert.True(Until(game, () => Time.timeScale == 0, 10));
                Assert.Equal(5, Player.GetLives);
                Assert.True(GameHarness.Shown("BossGamePage(Clone)/Panel/Placeholder_3"));
                Assert.Equal(40, Enemies.BossKOCounter);
                // Experience is 1 for the earlier punch plus 2 for each boss KO: 1 + 2 * 40 = 81.
                Assert.Equal(1 + 2 * Enemies.BossKOCounter, Player.GetLevelXP);

                game.Do("wait 1.1", "click Placeholder_3");
                // Beating the wave 1 boss gives 1 gem and moves the round and KO scores to 2.
                Assert.Equal("+1", GameHarness.TextAt("Text_gainedGems"));
                Assert.Equal("2", GameHarness.TextAt("Text_RoundScore"));
                Assert.Equal("2", GameHarness.TextAt("Text_KoScore"));
                Assert.Equal(1, Enemies.GainedGems);
                runner = First(game, m => m.GetComponent<Enemy>().currentWayPoint == 4);
                Assert.Equal("MannyMinion", runner.name);
                Assert.Equal(7.25f, runner.GetComponent<Enemy>().speed);
            }
        }

        [Fact]
        public void TheTwelfthBossGivesFiveGems()
        {
            using (GameHarness game = Fight())
            {
                // Wave 12 is set with 125 kills, so the boss comes at once; beating that boss pays
                // 5 gems.
                Enemies.CurrentWaveNumber = 12;
                Enemies.KilledEnemies = 125;
                game.Do("wait 0.1", "click Placeholder_0", "wait 1.1", "click Placeholder_0");
                for (int i = 0; i < 300 && Time.timeScale > 0; i++) game.Do("tap 640 300");
                game.Do("wait 1.1", "click Placeholder_3");
                Assert.Equal("+5", GameHarness.TextAt("Text_gainedGems"));
                Assert.Equal(5, Enemies.GainedGems);
            }
        }

        [Fact]
        public void TooFewBossTapsKnockThePlayerOutAndAReviveSkipsThatBoss()
        {
            using (GameHarness game = Fight())
            {
                Enemies.KilledEnemies = 30;
                game.Do("wait 1.1", "click Placeholder_0");
                // Ten taps fall well short of the boss's 35 health, so the boss knocks the player
                // out.
                for (int i = 0; i < 10; i++) game.Do("tap 640 300");
                Die(game);
                game.Do("click Button_Watch");
                // A revive after losing to a boss skips that boss: the round moves to 2, and no
                // gem, boss KO or experience is counted. The game pauses and then returns to the
                // minion fight within 6 s, and the first minion of the new round is a MannyMinion.
                Assert.Equal(5, Player.GetLives);
                Assert.Equal("2", GameHarness.TextAt("Text_RoundScore"));
                Assert.Equal(1, Enemies.GetEnemyTypeSwitcher);
                Assert.Equal(0, Enemies.GainedGems);
                Assert.Equal(0, Enemies.BossKOCounter);
                Assert.Equal(0, Player.GetLevelXP);
                Assert.Equal(Enumerators.GamePlayState.PAUSE, State.GamePlayState);
                Assert.True(Until(game, () => State.GamePlayState == Enumerators.GamePlayState.FIGHT_WITH_MINIONS, 6));
                Assert.Equal("MannyMinion", First(game, m => true).name);
            }
        }

        [Fact]
        public void PauseFreezesTheFightAndContinueResumesIt()
        {
            using (GameHarness game = Fight())
            {
                GameObject minion = First(game, m => true);
                game.Do("click Button_Pause", "wait 2");
                // The position is read 2 s after the pause and again 2 s later, so any motion
                // during the pause would show as a difference.
                Vector3 frozen = minion.transform.position;
                game.Do("wait 2");
                Assert.True(GameHarness.Shown("PausePopup(Clone)"));
                Assert.Equal(frozen, minion.transform.position);
                game.Do("click Button_Continue", "wait 0.5");
                Assert.False(GameHarness.Shown("PausePopup(Clone)"));
                Assert.NotEqual(frozen, minion.transform.position);
            }
        }

        [Fact]
        public void TheHealthPowerUpRestoresALostPipOnly()
        {
            using (GameHarness game = Fight())
            {
                game.Do("click Buttom_Health");
                // Clicking at full lives leaves the count at 1, so the power-up is spent only when
                // a pip is missing.
                Assert.Equal("1", GameHarness.TextAt("Buttom_Health/Image_GradientBackgroud/Image_HealthScoreBackground/Text_HealthScore"));
                Assert.True(Until(game, () => Player.GetLives == 4));
                game.Do("click Buttom_Health");
                Assert.Equal(5, Player.GetLives);
                Assert.True(Pip(5));
                Assert.Equal("0", GameHarness.TextAt("Buttom_Health/Image_GradientBackgroud/Image_HealthScoreBackground/Text_HealthScore"));
            }
        }

        [Fact]
        public void TheShieldStopsArrivingMinionsForThreeSeconds()
        {
            using (GameHarness game = Fight())
            {
                GameObject runner = First(game, m => m.GetComponent<Enemy>().currentWayPoint == 4);
                game.Do("click Buttom_Shield");
                Assert.True(Player.GetIsShieldPoweredUp);
                // During the shield, a runner that reaches the player is removed without costing a
                // life. It counts in KilledEnemies but not in KOCounter.
                Assert.True(Until(game, () => !GameHarness.Minions().Contains(runner), 3));
                game.Do("wait 1");
                Assert.Equal(5, Player.GetLives);
                Assert.True(Enemies.KilledEnemies >= 1);
                Assert.Equal(0, Enemies.KOCounter);
                // After 3 s in all the shield ends, and the next arriving minion takes a life
                // again.
                game.Do("wait 2");
                Assert.False(Player.GetIsShieldPoweredUp);
                Assert.True(Until(game, () => Player.GetLives == 4));
            }
        }

        [Fact]
        public void HoldingBlocksABombThatReachesThePlayer()
        {
            using (GameHarness game = Fight())
            {
                // Other minions are punched while waiting, so lives stay intact until a bomb
                // reaches the last leg.
                GameObject bomb = First(game, m => m.name == "CaneloBombMinion" && m.GetComponent<Enemy>().currentWayPoint == 4, true);
                int ko = Enemies.KOCounter, xp = Player.GetLevelXP, lives = Player.GetLives;
                float toPlayer = Vector3.Distance(bomb.transform.position, GameObject.Find("EndRunPosition").transform.position);
                // The hold lasts distance divided by speed, which is the time the bomb needs to
                // reach EndRunPosition. InvariantCulture keeps a decimal point in the command
                // whatever the machine's culture is.
                game.Do(string.Format(CultureInfo.InvariantCulture, "hold 100 100 {0}", toPlayer / bomb.GetComponent<Enemy>().speed));
                Assert.DoesNotContain(bomb, GameHarness.Minions());
                Assert.Equal(lives, Player.GetLives);
                Assert.Equal(ko + 1, Enemies.KOCounter);
                // A blocked bomb costs no life and scores one KO and 3 experience.
                Assert.Equal(xp + 3, Player.GetLevelXP);
            }
        }

        [Fact]
        public void APunchedBombHurtsThePlayerAndScoresNothing()
        {
            using (GameHarness game = Fight())
            {
                // A punched bomb is removed but takes a life and adds no KO.
                GameObject bomb = First(game, m => m.name == "CaneloBombMinion" && Punchable(m), true);
                int ko = Enemies.KOCounter, lives = Player.GetLives;
                game.Tap(bomb);
                Assert.DoesNotContain(bomb, GameHarness.Minions());
                Assert.Equal(lives - 1, Player.GetLives);
                Assert.Equal(ko, Enemies.KOCounter);
            }
        }

        [Theory]
        [InlineData(1, 1800, "3", "300/2000")]
        [InlineData(4, 4000, "5", "0/4000")]
        [InlineData(11, 8999, "11", "8999/9000")]
        [InlineData(16, 12000, "17", "0/12000")]
        [InlineData(21, 15000, "22", "0/15000")]
        public void ExperienceClimbsLevelsByTheirThresholds(int level, int xp, string newLevel, string progress)
        {
            using (GameHarness game = new GameHarness("{\"level\":" + level + ",\"expirience\":" + xp + ",\"isTutorialCompleted\":true,\"isFirstStart\":false}"))
            {
                game.StartToMainMenu();
                Assert.Equal(newLevel, GameHarness.TextAt("Text_LevelValue"));
                Assert.Equal(progress, GameHarness.TextAt("Text_LevelScore"));
            }
        }

        [Fact]
        public void ARedBeltDoublesXPAndScoreAndFightAgainStartsAfresh()
        {
            // Red trousers, shoes and gloves together give a belt multiplier of 2, so one punch
            // adds 2 experience and 2 KOs and the save marks the red belt.
            using (GameHarness game = Fight("{\"level\":2,\"isGetRedTrousers\":true,\"isGetRedShoes\":true,\"isGetRedGlowes\":true,\"isTutorialCompleted\":true,\"isFirstStart\":false}"))
            {
                Assert.Equal(2, Player.GetBeltMultyple);
                game.Tap(First(game, m => m.name == "CaneloMinion" && Punchable(m)));
                Die(game);
                // Exit on the revive popup goes straight to the game over screen.
                game.Do("click WatchAnAdToContinuePopup(Clone)/Button_Exit");
                Assert.Equal("2/1000", GameHarness.TextAt("Text_LevelScore"));
                Assert.Equal("2", GameHarness.TextAt("Text_KoSFinalScore"));
                JObject saved = JObject.Parse(File.ReadAllText(game.SaveFile));
                Assert.Equal(2, (int)saved["expirience"]);
                Assert.True((bool)saved["isGetRedBelt"]);

                // Fight again resets the KO score and lives and starts spawning minions within 3
                // s.
                game.Do("click Button_FightAgain", "wait 0.5");
                Assert.False(GameHarness.Shown("GameOverPopup(Clone)"));
                Assert.Equal("0", GameHarness.TextAt("Text_KoScore"));
                Assert.Equal(5, Player.GetLives);
                Assert.True(Until(game, () => GameHarness.Minions().Count > 0, 3));
            }
        }
    }
}
