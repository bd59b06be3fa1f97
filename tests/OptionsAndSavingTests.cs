/*
 * Checks the options popup, saving on pause and quit, leaderboard reporting and start-up with a
 * missing or empty save file. The volumes live in GameHarness.Data and in the save file, while the
 * sound manager's background source and the one-shot click sources show what is actually played;
 * the tests compare the two. OldSave supplies best KOs of 42 and 9, so the leaderboard checks have
 * known values.
 */
using System.IO;
using System.Linq;
using GooglePlayGames;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace JALRATRA.Tests
{
    public class OptionsAndSavingTests
    {
        const string OldSave = "{\"isFirstStart\":false,\"gameBestKO\":42,\"miniGameBestKO\":9}";

        /// <summary>
        /// Cast to the concrete class to reach its background source; the result is null if the
        /// registered ISoundManager is some other type.
        /// </summary>
        static SoundManager Sounds => GameHarness.Get<ISoundManager>() as SoundManager;

        /// <summary>The one-shot click played last.</summary>
        static AudioSource LastClick()
        {
            // Each one-shot sound appears as a child of SoundContainer; Last picks the newest
            // CLICK and throws if none has played yet.
            Transform container = GameObject.Find("SoundContainer").transform;
            return Enumerable.Range(0, container.childCount).Select(container.GetChild)
                .Last(t => t.name == "CLICK").GetComponent<AudioSource>();
        }

        static float SliderAt(string path) => PlayerHost.Find(path).GetComponent<Slider>().value;

        [Fact]
        public void OptionsSwitchesMusicAndSoundClosesAndAsksForTheTutorial()
        {
            using (GameHarness game = new GameHarness(OldSave))
            {
                game.StartToMainMenu();
                // Music Off zeroes the background volume, but the MENU track keeps looping and
                // does not stop.
                game.Do("click Button_Options", "click Panel_Music/Button_Off");
                Assert.Equal(0f, GameHarness.Data.volumeMusic);
                Assert.Equal("MENU", Sounds._background.name);
                Assert.True(Sounds._background.loop);
                Assert.Equal(0f, Sounds._background.volume);

                game.Do("click Panel_Sound/Button_Off");
                Assert.Equal(0f, GameHarness.Data.volumeSound);
                // The most recent click already plays at the new sound volume of 0.
                Assert.Equal(0f, LastClick().volume);
                // Sliding the sound slider to 0 turns sound back on (volumeSound 1), and the click
                // then plays at 0.5.
                game.Do("slide Panel_Sound/OnOff_Slider 0");
                Assert.Equal(1f, GameHarness.Data.volumeSound);
                Assert.Equal(0.5f, LastClick().volume);

                game.Do("click OptionsPopup(Clone)/Button_Exit");
                Assert.False(GameHarness.Shown("OptionsPopup(Clone)"));
                // The tutorial button closes options and switches the state manager to TUTORIAL.
                game.Do("click Button_Options", "click Panel_HowToPlay/Button_Tutorial");
                Assert.False(GameHarness.Shown("OptionsPopup(Clone)"));
                Assert.Equal(Enumerators.ApplicationState.TUTORIAL, GameHarness.Get<IStateManager>().State);
            }
        }

        [Fact]
        public void WithSoundOffAndMusicOnTheNextMusicStartsAtTheMusicVolume()
        {
            using (GameHarness game = new GameHarness(OldSave))
            {
                game.StartToMainMenu();
                // Only sound is switched off, so the MINIGAME track must still start at the music
                // volume of 1.
                game.Do("click Button_Options", "click Panel_Sound/Button_Off", "click OptionsPopup(Clone)/Button_Exit");
                game.Do("click Buttom_MiniGame", "wait 0.5");
                Assert.Equal("MINIGAME", Sounds._background.name);
                Assert.Equal(1f, Sounds._background.volume);
            }
        }

        [Fact]
        public void PauseAndQuitSaveAndReportTheBestKOAndTheNextStartHasMusicOff()
        {
            using (GameHarness game = new GameHarness(OldSave))
            {
                game.StartToMainMenu();
                game.Do("click Button_Options", "click Panel_Music/Button_Off");
                // Pause alone writes the save, including the music setting made just before.
                game.Do("pause");
                Assert.Equal(0f, (float)JObject.Parse(File.ReadAllText(game.SaveFile))["volumeMusic"]);
                // At pause, the saved best KOs are posted to the two leaderboards.
                Assert.Equal(42, PlayGamesPlatform.Instance.BestScore("YOUR_LEADERBOARD_ID_GAME"));
                Assert.Equal(9, PlayGamesPlatform.Instance.BestScore("YOUR_LEADERBOARD_ID_MINIGAME"));
                game.Do("click Panel_Compare/Button_SignIn");
                // Sign-in shows the two scores, the game best first and then the minigame best.
                Assert.Equal(new long[] { 42, 9 }, PlayGamesPlatform.Instance.Shown.Select(e => e.Score));

                game.Do("click Panel_Sound/Button_Off", "quit");
                Assert.Equal(0f, (float)JObject.Parse(File.ReadAllText(game.SaveFile))["volumeSound"]);

                // Static state is cleared, so the second start reads the game back only from the
                // save file that quit wrote.
                GameHarness.ClearStatics();
                game.StartToMainMenu();
                Assert.Equal(0f, Sounds._background.volume);
                game.Do("click Button_Options");
                // Both sliders read 1 while both volumes are 0, which matches the slide above
                // where 0 meant on.
                Assert.Equal(1f, SliderAt("Panel_Music/OnOff_Slider"));
                Assert.Equal(1f, SliderAt("Panel_Sound/OnOff_Slider"));
                Assert.Equal(0f, GameHarness.Data.volumeMusic);
            }
        }

        [Theory]
        [InlineData(null)]
        [InlineData("")]
        public void NoSaveFileOrAnEmptyOneStartsFromTheDefaultsAndCreatesTheFile(string saveJson)
        {
            using (GameHarness game = new GameHarness(saveJson))
            {
                game.StartToMainMenu();
                Assert.True(File.Exists(game.SaveFile));
                Assert.Equal(1, GameHarness.Data.level);
                Assert.Equal(1f, GameHarness.Data.volumeMusic);
                Assert.True(GameHarness.Shown("GameFirstStartPopup(Clone)"));
            }
        }
    }
}
