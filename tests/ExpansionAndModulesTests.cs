using System.IO;
using GameSDK;
using UnityEngine;
using Xunit;

namespace JALRATRA.Tests
{
    public class ExpansionAndModulesTests
    {
        class AdModule : ISDKModule
        {
            public void Init() { }
            public void Deinit() { }
        }

        [Fact]
        public void BootPassesTheExpansionCheckAtOnceOnANonMaliDevice()
        {
            using (GameHarness game = new GameHarness())
            {
                int fetches = GooglePlayDownloader.Fetches;
                game.Start();
                Assert.True(ObbFileLoaderSystem.isLoaded);
                Assert.Equal(fetches, GooglePlayDownloader.Fetches);
                game.Do("wait 0.1");
                Assert.True(GameHarness.Shown("LoaderPage(Clone)"));
            }
        }

        [Fact]
        public void OnAMaliDeviceAMissingMainFileIsFetchedThenLoadedOnceItAppears()
        {
            using (GameHarness game = new GameHarness())
            {
                game.Start();
                int fetches = GooglePlayDownloader.Fetches;
                string mainFile = Path.Combine(game.DataPath, "main.1.obb");
                File.WriteAllText(mainFile, "expansion");
                SystemInfo.graphicsDeviceName = "Mali-G76";
                GooglePlayDownloader.IsAndroid = true;
                GooglePlayDownloader.ExpansionFolder = game.DataPath;
                ObbFileLoaderSystem.isLoaded = false;

                ObbFileLoaderSystem.Instance.StartDownloadObb();
                game.Do("wait 1");
                Assert.Equal(fetches + 1, GooglePlayDownloader.Fetches);
                Assert.False(ObbFileLoaderSystem.isLoaded);

                GooglePlayDownloader.MainFile = mainFile;
                game.Do("wait 1");
                Assert.True(ObbFileLoaderSystem.isLoaded);
            }
        }

        [Fact]
        public void AMainFileThatCannotBeReadLeavesTheCheckUnloaded()
        {
            using (GameHarness game = new GameHarness())
            {
                game.Start();
                SystemInfo.graphicsDeviceName = "Mali-G76";
                GooglePlayDownloader.IsAndroid = true;
                GooglePlayDownloader.ExpansionFolder = game.DataPath;
                ObbFileLoaderSystem.isLoaded = false;

                ObbFileLoaderSystem.Instance.StartDownloadObb();
                GooglePlayDownloader.MainFile = Path.Combine(game.DataPath, "gone.obb");
                game.Do("wait 1");
                Assert.False(ObbFileLoaderSystem.isLoaded);
                Assert.Contains("Error file not found", game.Log.ToString());
            }
        }

        [Fact]
        public void ASecondModulesManagerDestroysItselfAndTheFirstKeepsTheEmptyList()
        {
            using (GameHarness game = new GameHarness())
            {
                game.Start();
                SDKModulesManager first = SDKModulesManager.Instance;
                GameObject second = new GameObject("SecondManager");
                second.AddComponent<SDKModulesManager>();
                game.Do("wait 0.1");
                Assert.True(second == null);
                Assert.Same(first, SDKModulesManager.Instance);

                Assert.Null(SDKModulesManager.GetSDKModule<AdModule>());
                first.Deinit();
                first.Init();
                Assert.Null(SDKModulesManager.GetSDKModule<AdModule>());
                Assert.DoesNotContain("Exception", game.Log.ToString());
            }
        }
    }
}
