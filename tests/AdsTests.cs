/*
 * Tests that boot the game through GameHarness, drive it with text commands such as "wait 1" and
 * "click Show Interstitial", and then check the ad flow from several sides: the SupersonicManager
 * flags and event counts, the "Log:" line that GUILayout draws, and the state of the Button and
 * Text components in the AdsDemo scene. Setting Supersonic.Agent.ShowFails turns later shows into
 * failures, and calling SupersonicEvents directly reports a loss of availability. Each test opens
 * its own harness in a using block. The last test never starts the game and compares only the
 * recorded AndroidJavaObject calls.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace JALRATRA.Tests
{
    public class AdsTests
    {
        /// <summary>
        /// Reads the interactable flag of the Button on the object that PlayerHost.Find resolves
        /// for the path.
        /// </summary>
        static bool Interactable(string path) => PlayerHost.Find(path).GetComponent<Button>().interactable;

        static Color TextColor(string path) => PlayerHost.Find(path).GetComponent<Text>().color;

        /// <summary>
        /// First throws when no drawn line starts with the prefix, so a missing "Log:" line ends
        /// the test with an exception rather than a failed assertion.
        /// </summary>
        static string GuiLine(string start) => GUILayout.Drawn.First(d => d.StartsWith(start));

        [Fact]
        public void BootRunsTheAdCycleAndAdsTesterShowsTheAd()
        {
            using (GameHarness game = new GameHarness())
            {
                int closes = 0;
                // The counter is subscribed before Start, so a close raised at any point after
                // that, boot included, is counted.
                SupersonicManager.OnInterstitialClose += () => closes++;
                game.Start();
                game.Do("wait 1");
                Assert.Contains("OnGUI IsReady: True", game.Screen());
                Assert.Equal("Log: ", GuiLine("Log:"));

                game.Do("click Show Interstitial");
                // Exactly one close shows that the ad was shown. The ready flag being true again
                // afterwards shows that a new ad was loaded after the close.
                Assert.Equal(1, closes);
                Assert.True(SupersonicManager.IsInterstitialReady);
                Assert.Equal("Log: Click \n", GuiLine("Log:"));
            }
        }

        [Fact]
        public void AFailedShowReportsTheFailureAndLoadsAgain()
        {
            using (GameHarness game = new GameHarness())
            {
                int closes = 0, failures = 0;
                SupersonicManager.OnInterstitialClose += () => closes++;
                SupersonicManager.OnInterstitialShowFailure += () => failures++;
                game.Start();
                game.Do("wait 1");
                // ShowFails is set only after the boot wait, so the first load succeeds and only
                // the show fails.
                Supersonic.Agent.ShowFails = true;

                game.Do("click Show Interstitial");
                Assert.Equal(0, closes);
                Assert.Equal(1, failures);
                // A failed show raises no close, but the flag is ready again, so a load follows
                // the failure.
                Assert.True(SupersonicManager.IsInterstitialReady);
            }
        }

        [Fact]
        public void LostAvailabilityClearsTheFlagUntilTheFiveSecondRecheckLoads()
        {
            using (GameHarness game = new GameHarness())
            {
                game.Start();
                game.Do("wait 1");
                // Availability is reported lost directly, without any click.
                SupersonicEvents.onVideoAvailabilityChangedEvent(false);
                game.Do("wait 3");
                // Three seconds after the loss, the GUI still shows not ready.
                Assert.Contains("OnGUI IsReady: False", game.Screen());

                game.Do("wait 2");
                // After 3 + 2 = 5 seconds the recheck has loaded and the flag is ready again.
                Assert.True(SupersonicManager.IsInterstitialReady);
            }
        }

        [Fact]
        public void ShowWhileNotReadyLoadsInsteadOfShowing()
        {
            using (GameHarness game = new GameHarness())
            {
                int closes = 0;
                SupersonicManager.OnInterstitialClose += () => closes++;
                game.Start();
                game.Do("wait 1");
                SupersonicEvents.onVideoAvailabilityChangedEvent(false);

                // The availability was cleared just before, so this click has to load and not
                // show: no close is counted, and the flag becomes ready.
                game.Do("click Show Interstitial");
                Assert.Equal(0, closes);
                Assert.True(SupersonicManager.IsInterstitialReady);
            }
        }

        [Fact]
        public void AdsDemoButtonsStepThroughInitLoadAndShow()
        {
            using (GameHarness game = new GameHarness())
            {
                game.Start("AdsDemo");
                game.Do("wait 0.1");
                Assert.False(Interactable("LoadInterstitial"));
                Assert.False(Interactable("ShowInterstitial"));
                Assert.Equal(Color.grey, TextColor("LoadInterstitialText"));
                Assert.Equal(Supersonic.Agent.pluginVersion(), GameHarness.TextAt("PluginVersionText"));

                // Show and Load are clicked before Init, and the log stays empty, so neither click
                // starts anything at this stage.
                game.Do("click ShowInterstitial", "click LoadInterstitial");
                Assert.Equal("Log: ", GuiLine("Log:"));

                game.Do("click InitInterstitial");
                Assert.True(Interactable("LoadInterstitial"));
                Assert.Equal(Color.blue, TextColor("LoadInterstitialText"));
                Assert.False(Interactable("ShowInterstitial"));

                // After Init, Load is the only way to make Show interactable.
                game.Do("click LoadInterstitial");
                Assert.True(Interactable("ShowInterstitial"));

                game.Do("click ShowInterstitial");
                Assert.False(Interactable("ShowInterstitial"));
                Assert.Equal(Color.grey, TextColor("ShowInterstitialText"));
                // The log holds the newest event first, so the init success from the first click
                // comes last and the close from the show comes first.
                Assert.Equal("Log: onInterstitialCloseEvent\nonInterstitialShowSuccessEvent\nonInterstitialOpenEvent\n"
                    + "onInterstitialReadyEvent\nonInterstitialInitSuccessEvent\n", GuiLine("Log:"));
            }
        }

        [Fact]
        public void AdsDemoGreysShowAgainWhenTheShowFails()
        {
            using (GameHarness game = new GameHarness())
            {
                game.Start("AdsDemo");
                game.Do("wait 0.1", "click InitInterstitial", "click LoadInterstitial");
                Supersonic.Agent.ShowFails = true;

                game.Do("click ShowInterstitial");
                Assert.False(Interactable("ShowInterstitial"));
                // Only the failure event name and the code 520 are checked. The rest of the
                // message after "520 - " isn't fixed.
                Assert.StartsWith("Log: onInterstitialShowFailedEvent520 - ", GuiLine("Log:"));
            }
        }

        [Fact]
        public void ChartboostConfigCallsReachTheAndroidBridge()
        {
            // The harness is never started here, so only the config calls produce bridge calls.
            using (new GameHarness())
            {
                ChartboostConfig.Instance.setAppId("app-1");
                ChartboostConfig.Instance.setAppSignature("sig-1");
                const string bridge = "com.supersonic.unity.androidbridge.AndroidBridge";
                // Assert.Equal compares the sequences in order, so the recorded calls must be
                // exactly one getInstance call followed by the two setters in the order they were
                // made.
                Assert.Equal(new[]
                {
                    bridge + ".getInstance()",
                    bridge + ".getInstance.setChartboostAppId(app-1)",
                    bridge + ".getInstance.setChartboostAppSignature(sig-1)",
                }, AndroidJavaObject.Calls);
            }
        }
    }
}
