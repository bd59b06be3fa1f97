/*
 * Checks the start path: a new profile reaching the main menu with the first-start screens, a
 * saved profile read back onto the menu, and the loader page closing by itself after a fixed time.
 * The expected texts come straight from the save JSON given to GameHarness or, when there is none,
 * from the defaults.
 */
using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;

namespace JALRATRA.Tests
{
    public class StartTests
    {
        [Fact]
        public void NewSaveStartsToTheMainMenuAndQuitWritesTheSave()
        {
            using (GameHarness game = new GameHarness())
            {
                game.StartToMainMenu();
                // A new profile shows level 1 with 0 of 500 experience and zero gems and KO, and
                // offers Tutorial instead of Play.
                Assert.Equal("1", GameHarness.TextAt("TopCenter_Panel/Text_LevelValue"));
                Assert.Equal("0/500", GameHarness.TextAt("TopCenter_Panel/Text_LevelScore"));
                Assert.Equal("0", GameHarness.TextAt("TopRight_Panel/Text_GemsScore"));
                Assert.Equal("KO: 0", GameHarness.TextAt("TopRight_Panel/Text_GloveScore"));
                Assert.True(GameHarness.Shown("MainMenuPage(Clone)/Buttom_Tutorial"));
                Assert.False(GameHarness.Shown("MainMenuPage(Clone)/Buttom_Play"));
                Assert.True(GameHarness.Shown("GameFirstStartPopup(Clone)/Button_Exit"));

                // Quit must write isFirstStart as false, so the popup does not show on the next
                // start.
                game.Do("click GameFirstStartPopup(Clone)/Button_Exit", "quit");
                Assert.False(GameHarness.Shown("GameFirstStartPopup(Clone)"));
                JObject saved = JObject.Parse(File.ReadAllText(game.SaveFile));
                Assert.False((bool)saved["isFirstStart"]);
            }
        }

        [Fact]
        public void SecondStartReadsBackTheEditedSave()
        {
            using (GameHarness game = new GameHarness("{\"level\":3,\"expirience\":120,\"gems\":1500,\"ko\":42,\"isTutorialCompleted\":true,\"isFirstStart\":false}"))
            {
                game.StartToMainMenu();
                Assert.Equal("3", GameHarness.TextAt("Text_LevelValue"));
                // Only the prefix is checked; the experience target after the slash is not fixed
                // by this test.
                Assert.StartsWith("120/", GameHarness.TextAt("Text_LevelScore"));
                // Built with n0, so the thousands separator matches the test culture.
                Assert.Equal(string.Format("{0:n0}", 1500), GameHarness.TextAt("Text_GemsScore"));
                Assert.Equal("KO: 42", GameHarness.TextAt("Text_GloveScore"));
                Assert.True(GameHarness.Shown("MainMenuPage(Clone)/Buttom_Play"));
                Assert.False(GameHarness.Shown("MainMenuPage(Clone)/Buttom_Tutorial"));
                Assert.False(GameHarness.Shown("GameFirstStartPopup(Clone)"));
            }
        }

        [Fact]
        public void TheLoaderLeavesOnItsOwnAfterTwelveSeconds()
        {
            using (GameHarness game = new GameHarness())
            {
                // Start, unlike StartToMainMenu, leaves the loader to time out with no input.
                game.Start();
                // Still up at 11 s and gone by 12.5 s, which brackets the twelve-second timeout.
                game.Do("wait 11");
                Assert.True(GameHarness.Shown("LoaderPage(Clone)"));
                game.Do("wait 1.5");
                Assert.True(GameHarness.Shown("MainMenuPage(Clone)"));
            }
        }
    }
}
