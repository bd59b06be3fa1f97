/*
 * Plays the juggling minigame frame by frame through GameHarness and checks scoring, the game-over
 * rules, saved bests, the gem reward and the ad count. Gloves fall on a left and a right side; the
 * helpers poll each glove's sprite and vertical position, and the band from -250 to 250 is the
 * only place a tap scores. WaitForGlove and WaitForGameOver advance time in 0.03-second waits and
 * fail the test after a fixed number of polls instead of looping forever. The first test starts
 * from an empty save to see the first-visit popup, and the second uses a save that skips it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace JALRATRA.Tests
{
    public class MinigameTests
    {
        /// <summary>
        /// Save that marks both first-start flags as done, so no first-visit popup blocks the first
        /// glove.
        /// </summary>
        const string Played = "{\"isFirstStart\":false,\"isFirstMiniGameEnter\":false}";

        /// <summary>
        /// Returns null while no glove exists on that side, which WaitForGlove and the first-visit
        /// check both rely on.
        /// </summary>
        static GameObject Glove(string side) => PlayerHost.Find("Image_Select" + side + "/Glove" + side);

        /// <summary>
        /// A glove counts as live only while its sprite is Glove_Red; a scored glove changes
        /// sprite, as the first KO shows.
        /// </summary>
        static bool Red(GameObject glove) => glove.GetComponent<Image>().sprite.name == "Glove_Red";

        /// <summary>
        /// Reads whether the Yes or No mark image under a side's select image is enabled.
        /// </summary>
        static bool MarkShown(string side, string mark) => PlayerHost.Find("Image_Select" + side + "/Image_Select" + mark).GetComponent<Image>().enabled;

        /// <summary>Runs frames until a glove of the given colour is where asked; gives its side.</summary>
        static string WaitForGlove(GameHarness game, bool red, Func<float, bool> at)
        {
            // Up to 300 polls 0.03 s apart, which gives about nine seconds of game time before
            // giving up.
            for (int frame = 0; frame < 300; frame++)
            {
                // Left is checked before Right, so when both match in the same frame, Left is
                // returned.
                foreach (string side in new[] { "Left", "Right" })
                {
                    GameObject g = Glove(side);
                    if (g != null && Red(g) == red && at(g.transform.localPosition.y)) return side;
                }
                game.Do("wait 0.03");
            }
            throw new InvalidOperationException("no such glove came");
        }

        /// <summary>
        /// Inclusive at both ends: y = 250 and y = -250 still count as inside.
        /// </summary>
        static bool InBand(float y) => y <= 250 && y >= -250;

        static void WaitForGameOver(GameHarness game)
        {
            // At most 150 waits, about 4.5 s; the assert after the loop turns a timeout into a
            // failed test.
            for (int frame = 0; frame < 150 && !GameHarness.Shown("MiniGameOverPopup(Clone)"); frame++) game.Do("wait 0.03");
            Assert.True(GameHarness.Shown("MiniGameOverPopup(Clone)"));
        }

        [Fact]
        public void KOsInTheBandScoreAGemEachFiftyAndTheGameOverKeepsBestSavesAndAsksForAnAd()
        {
            using (GameHarness game = new GameHarness())
            {
                game.StartToMainMenu();
                int interstitials = 0;
                // Counts interstitial opens for the whole test, so the checks below can pin the
                // single ad to one game over.
                SupersonicEvents.onInterstitialOpenEvent += () => interstitials++;
                game.Do("click Buttom_MiniGame", "wait 2");
                Assert.True(GameHarness.Shown("MiniGameFirstStartPopup(Clone)/Button_Exit"));
                // No glove falls while the first-visit popup is up.
                Assert.Null(Glove("Left") ?? Glove("Right"));
                game.Do("click MiniGameFirstStartPopup(Clone)/Button_Exit");
                Assert.False(GameHarness.Shown("MiniGameFirstStartPopup(Clone)"));

                HashSet<string> sides = new HashSet<string>();
                // Each pass waits for a red glove in the band and taps it, and the on-screen score
                // must equal the pass number.
                for (int ko = 1; ko <= 50; ko++)
                {
                    string side = WaitForGlove(game, true, InBand);
                    sides.Add(side);
                    game.Do("click Image_Select" + side + "/Glove" + side);
                    Assert.Equal(ko.ToString(), GameHarness.TextAt("Text_KoSScore"));
                    if (ko == 1) Assert.False(Red(Glove(side)));
                }
                // Both sides must have served a glove at least once across the 50 KOs.
                Assert.Equal(2, sides.Count);
                // Reaching 50 KOs awards one gem, shown in the popup and already in the data.
                Assert.Equal("+1", GameHarness.TextAt("GetGemsPopUp(Clone)/Image_GainedGems/Text_gainedGems"));
                Assert.Equal(1, GameHarness.Data.gems);

                // The next glove is let by: the miss ends the game.
                WaitForGameOver(game);
                // Extra wait after the popup appears, before its score texts are read.
                game.Do("wait 0.55");
                Assert.Equal("50", GameHarness.TextAt("Text_KoSFinalScore"));
                Assert.Equal("50", GameHarness.TextAt("Text_KoBestScore"));
                Assert.True(GameHarness.Shown("MiniGameOverPopup(Clone)/Image_New") && GameHarness.Shown("MiniGameOverPopup(Clone)/Image_Best"));
                JObject saved = JObject.Parse(File.ReadAllText(game.SaveFile));
                Assert.Equal(50, (int)saved["ko"]);
                Assert.Equal(50, (int)saved["miniGameBestKO"]);
                Assert.Equal(1, (int)saved["gems"]);

                // Three more games, each ended at once by a side button with no glove in the band.
                for (int over = 2; over <= 4; over++)
                {
                    // Checked at the start of games two to four; together with the check after the
                    // loop, this places the one ad at the fourth game over.
                    Assert.Equal(0, interstitials);
                    // The 0.2 s wait is short enough that no glove has reached the band, so
                    // Button_SelectLeft ends the game at once with 0 KO.
                    game.Do("click Button_JuggleAgain", "wait 0.2", "click Button_SelectLeft");
                    WaitForGameOver(game);
                    Assert.Equal("0", GameHarness.TextAt("Text_KoSFinalScore"));
                    // The best stays at 50 and the New image stays hidden, since 0 does not beat
                    // it.
                    Assert.Equal("50", GameHarness.TextAt("Text_KoBestScore"));
                    Assert.False(GameHarness.Shown("MiniGameOverPopup(Clone)/Image_New"));
                }
                Assert.Equal(1, interstitials);
                Assert.Equal("4", GameHarness.TextAt("Text_ToAdValue"));

                game.Do("click Button_MainMenu", "wait 1");
                // The minigame KOs are added to the player's KO total shown on the main menu.
                Assert.Equal("KO: 50", GameHarness.TextAt("MainMenuPage(Clone)/TopRight_Panel/Text_GloveScore"));
                Assert.Equal(50, GameHarness.Data.miniGameBestKO);
            }
        }

        [Fact]
        public void OnlyTapsInTheBandKeepTheGameGoing()
        {
            using (GameHarness game = new GameHarness(Played))
            {
                game.StartToMainMenu();
                game.Do("click Buttom_MiniGame", "wait 0.5");
                Assert.False(GameHarness.Shown("MiniGameFirstStartPopup(Clone)"));

                // A glove tapped above the band (once it has begun to fall) ends the game, unscored.
                string side = WaitForGlove(game, true, y => y > 250 && y < 480);
                game.Do("click Image_Select" + side + "/Glove" + side);
                Assert.True(MarkShown(side, "No"));
                WaitForGameOver(game);
                Assert.Equal("0", GameHarness.TextAt("Text_KoSFinalScore"));

                // A side button does nothing while any glove is in the band; a scored glove tapped
                // again once below the band ends the game.
                game.Do("click Button_JuggleAgain", "wait 0.5");
                // A y in (100, 250] puts a glove in the band, so both side buttons must be ignored
                // before the tap scores it.
                side = WaitForGlove(game, true, y => y <= 250 && y > 100);
                game.Do("click Button_SelectLeft", "click Button_SelectRight", "click Image_Select" + side + "/Glove" + side);
                Assert.Equal("1", GameHarness.TextAt("Text_KoSScore"));
                Assert.True(MarkShown(side, "Yes"));
                // The scored glove is no longer red, so the wait is for a non-red glove below -250
                // before the same side is tapped again.
                WaitForGlove(game, false, y => y < -250);
                game.Do("click Image_Select" + side + "/Glove" + side);
                WaitForGameOver(game);
                Assert.Equal("1", GameHarness.TextAt("Text_KoSFinalScore"));

                // A side button with no glove in the band ends the game, marking that side.
                game.Do("click Button_JuggleAgain", "wait 0.2", "click Button_SelectRight");
                Assert.True(MarkShown("Right", "No"));
                WaitForGameOver(game);

                // A red glove let below the band ends the game, marking its side.
                game.Do("click Button_JuggleAgain", "wait 0.5");
                // No tap here: the red glove is simply left to fall past -250.
                side = WaitForGlove(game, true, y => y < -250);
                Assert.True(MarkShown(side, "No"));
                WaitForGameOver(game);
                // Game over plays Punch_Finish on the minigame animator.
                Assert.Equal("Punch_Finish", PlayerHost.Find("Minigame").GetComponent<Animator>().CurrentState);
                // The best of 1 from the second game survives the later games that ended at 0.
                Assert.Equal(1, GameHarness.Data.miniGameBestKO);
            }
        }
    }
}
