/*
 * Tests the boot-time expansion file check and the singleton behaviour of the SDK modules manager.
 * Each test builds a GameHarness, which clears shared statics and gives the run its own data
 * folder. The test then sets the GooglePlayDownloader and SystemInfo statics before Start, so Boot
 * sees them while it loads. The expansion tests read GooglePlayDownloader.Fetches before boot and
 * compare it afterwards to tell whether a fetch began, then follow the pages from loader to main
 * menu. The module test reaches the manager's private static module list by reflection to add and
 * remove a module.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using GameSDK;
using UnityEngine;
using Xunit;

namespace JALRATRA.Tests
{
    public class ExpansionAndModulesTests
    {
        /// <summary>
        /// Counts Deinit calls, so a test can prove that a duplicate manager left the first
        /// manager's modules alone.
        /// </summary>
        class AdModule : ISDKModule
        {
            public int Deinits;
            public void Init() { }
            public void Deinit() { Deinits++; }
        }

        /// <summary>Makes the stand-ins a Mali Android device, as they must be before Boot loads.</summary>
        static void MaliAndroid(GameHarness game, string mainFile)
        {
            // These statics must be set before game.Start, because Boot reads them while loading;
            // the false case of the theory keeps the values that GameHarness.ClearStatics sets.
            SystemInfo.graphicsDeviceName = "Mali-G76";
            GooglePlayDownloader.IsAndroid = true;
            GooglePlayDownloader.ExpansionFolder = game.DataPath;
            GooglePlayDownloader.MainFile = mainFile;
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void BootPassesTheExpansionCheckAtOnceOnANonMaliDeviceOrWithTheMainFilePresent(bool maliWithMainFile)
        {
            using (GameHarness game = new GameHarness())
            {
                if (maliWithMainFile)
                {
                    // In this case the main file exists and MainFile points at it, so boot should
                    // pass the check without fetching.
                    string mainFile = Path.Combine(game.DataPath, "main.1.obb");
                    File.WriteAllText(mainFile, "expansion");
                    MaliAndroid(game, mainFile);
                }
                // Fetches is a running static count, so the test compares against the value read
                // just before Start and not against zero.
                int fetches = GooglePlayDownloader.Fetches;
                game.Start();
                Assert.True(ObbFileLoaderSystem.isLoaded);
                Assert.Equal(fetches, GooglePlayDownloader.Fetches);
                game.Do("wait 0.1");
                Assert.True(GameHarness.Shown("LoaderPage(Clone)"));
                game.Do("wait 1", "tap 100 100", "wait 1");
                Assert.True(GameHarness.Shown("MainMenuPage(Clone)"));
            }
        }

        [Fact]
        public void OnAMaliDeviceAMissingMainFileIsFetchedAndTheStartWaitsUntilItAppears()
        {
            using (GameHarness game = new GameHarness())
            {
                string mainFile = Path.Combine(game.DataPath, "main.1.obb");
                File.WriteAllText(mainFile, "expansion");
                // The file is on disk but MainFile is null, so boot starts one fetch and holds the
                // start until MainFile is assigned below.
                MaliAndroid(game, null);
                int fetches = GooglePlayDownloader.Fetches;
                game.Start();
                game.Do("wait 1");
                Assert.Equal(fetches + 1, GooglePlayDownloader.Fetches);
                Assert.False(ObbFileLoaderSystem.isLoaded);
                Assert.False(GameHarness.Shown("LoaderPage(Clone)"));

                // Assigning MainFile lets the check find the file on the next wait; the count must
                // stay one above the start value, so no second fetch begins.
                GooglePlayDownloader.MainFile = mainFile;
                game.Do("wait 1");
                Assert.True(ObbFileLoaderSystem.isLoaded);
                Assert.Equal(fetches + 1, GooglePlayDownloader.Fetches);
                Assert.True(GameHarness.Shown("LoaderPage(Clone)"));
                game.Do("tap 100 100", "wait 1");
                Assert.True(GameHarness.Shown("MainMenuPage(Clone)"));
            }
        }

        [Fact]
        public void AMainFileThatCannotBeReadLeavesTheCheckUnloadedAndTheStartWaiting()
        {
            using (GameHarness game = new GameHarness())
            {
                MaliAndroid(game, null);
                game.Start();
                // This path names a file never written, so the check logs "Error file not found"
                // and neither sets isLoaded nor shows the loader page.
                GooglePlayDownloader.MainFile = Path.Combine(game.DataPath, "gone.obb");
                game.Do("wait 1");
                Assert.False(ObbFileLoaderSystem.isLoaded);
                Assert.Contains("Error file not found", game.Log.ToString());
                Assert.False(GameHarness.Shown("LoaderPage(Clone)"));
            }
        }

        [Fact]
        public void ASecondModulesManagerDestroysItselfAndLeavesTheFirstOnesModulesRunning()
        {
            using (GameHarness game = new GameHarness())
            {
                game.Start();
                SDKModulesManager first = SDKModulesManager.Instance;
                // _sdkModules is static, so a module added here is visible through GetSDKModule no
                // matter which manager instance is asked.
                FieldInfo modules = typeof(SDKModulesManager).GetField("_sdkModules", BindingFlags.NonPublic | BindingFlags.Static);
                AdModule module = new AdModule();
                ((List<ISDKModule>)modules.GetValue(null)).Add(module);
                GameObject second = new GameObject("SecondManager");
                second.AddComponent<SDKModulesManager>();
                game.Do("wait 0.1");
                // Unity's overloaded == treats a destroyed object as null, so this checks that the
                // second manager destroyed itself within the 0.1 s wait.
                Assert.True(second == null);
                Assert.Same(first, SDKModulesManager.Instance);
                Assert.Equal(0, module.Deinits);
                Assert.Same(module, SDKModulesManager.GetSDKModule<AdModule>());
                ((List<ISDKModule>)modules.GetValue(null)).Remove(module);

                // With the module removed, the lookup returns null, and a Deinit then Init cycle
                // on the first manager must not bring it back or log an exception.
                Assert.Null(SDKModulesManager.GetSDKModule<AdModule>());
                first.Deinit();
                first.Init();
                Assert.Null(SDKModulesManager.GetSDKModule<AdModule>());
                Assert.DoesNotContain("Exception", game.Log.ToString());
            }
        }
    }
}
