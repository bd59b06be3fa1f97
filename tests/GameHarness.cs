/*
 * Runs each test on its own temporary data folder and resets the game's static state in the
 * constructor, so singletons, event handlers and ad, store and expansion flags from one run do not
 * reach the next. Start and StartToMainMenu load a scene through PlayerHost, and Do feeds it text
 * commands such as wait, tap, hold, swipe and click. The static helpers find objects by path, read
 * UI text and reach managers through AppJALRATRA. Dispose resets Runtime, restores the log output
 * and deletes the folder. The assembly attribute turns off parallel test runs, which these shared
 * statics require.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using JALRATRA;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JALRATRA.Tests
{
    /// <summary>
    /// Starts the game as the stand-in player does, on a save folder of the test's own, with the
    /// statics of an earlier run cleared as a new process would have them.
    /// </summary>
    public sealed class GameHarness : IDisposable
    {
        public string DataPath { get; }
        public StringWriter Log { get; } = new StringWriter();
        public string SaveFile => Path.Combine(DataPath, "playerData.txt");

        public GameHarness(string saveJson = null)
        {
            // A new GUID folder for each harness keeps save files apart between tests.
            DataPath = Path.Combine(Path.GetTempPath(), "jalratra-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataPath);
            if (saveJson != null) File.WriteAllText(SaveFile, saveJson);
            // Sets the environment variable named by Application.DataPathVariable, so the game's
            // data path resolves to this folder; it must be set before Start.
            Environment.SetEnvironmentVariable(UnityEngine.Application.DataPathVariable, DataPath);
            // Debug output goes into Log, so tests can search it for messages such as a missing
            // file or an exception.
            UnityEngine.Debug.Output = Log;
            ClearStatics();
        }

        /// <summary>Clears the game's statics, as a fresh process starts with them.</summary>
        public static void ClearStatics()
        {
            SetStatic(typeof(AppJALRATRA), "_instance", null);
            DataManager._dataIsLoaded = false;
            SetStatic(typeof(SupersonicManager), "<IsInterstitialReady>k__BackingField", false);
            SetStatic(typeof(SupersonicManager), "OnInterstitialClose", null);
            SetStatic(typeof(SupersonicManager), "OnInterstitialShowFailure", null);
            // Clears every public static field of SupersonicEvents, so handlers subscribed in an
            // earlier run no longer fire.
            foreach (FieldInfo f in typeof(SupersonicEvents).GetFields(BindingFlags.Public | BindingFlags.Static)) f.SetValue(null, null);
            Supersonic.Agent.ShowFails = false;
            SetStatic(typeof(GameSDK.SDKModulesManager), "<Instance>k__BackingField", null);
            ObbFileLoaderSystem.isLoaded = false;
            SystemInfo.graphicsDeviceName = "Stand-in Graphics";
            GooglePlayDownloader.IsAndroid = false;
            GooglePlayDownloader.ExpansionFolder = null;
            GooglePlayDownloader.MainFile = null;
            SetStatic(typeof(ChartboostConfig), "mInstance", null);
            AndroidJavaObject.Calls.Clear();
            SetStatic(typeof(GooglePlayGames.PlayGamesPlatform), "_instance", null);
            Store.BillingService.AnswerPaidForTest(false);
        }

        static void SetStatic(Type type, string field, object value)
        {
            // A wrong field name makes GetField return null, and the SetValue call then throws, so
            // a renamed field stops the harness at once.
            type.GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static).SetValue(null, value);
        }

        /// <summary>Loads Boot (or another scene) as the player does.</summary>
        public GameHarness Start(string scene = "Boot")
        {
            PlayerHost.Start(scene);
            return this;
        }

        /// <summary>Starts, lets the save load and taps through the loader to the main menu.</summary>
        public GameHarness StartToMainMenu()
        {
            Start();
            // The first second lets the save load, the tap passes the loader page, and the second
            // wait lets the main menu appear.
            Do("wait 1", "tap 100 100", "wait 1");
            return this;
        }

        public void Do(params string[] commands)
        {
            // Each command's output is discarded, because the tests check game state and not the
            // command replies.
            foreach (string c in commands) PlayerHost.Execute(c, TextWriter.Null);
        }

        public string Screen() => PlayerHost.Screen();

        public static T Get<T>() => AppJALRATRA.Get<T>();

        /// <summary>The minions on their way, as EnemyManager lists them.</summary>
        public static List<GameObject> Minions()
        {
            object enemyManager = Get<IEnemyManager>();
            // Reads GetEnemiesList by reflection on the manager's runtime type. A null list is
            // returned as an empty list, so callers can count and enumerate it at any time.
            return (List<GameObject>)enemyManager.GetType().GetProperty("GetEnemiesList").GetValue(enemyManager) ?? new List<GameObject>();
        }

        /// <summary>Taps where the camera shows the minion's collider.</summary>
        public void Tap(GameObject minion)
        {
            CapsuleCollider body = minion.GetComponentInChildren<CapsuleCollider>();
            // Projects the world position of the capsule's centre to screen space, so the tap
            // lands where the collider is drawn.
            Vector3 p = Camera.main.WorldToScreenPoint(body.transform.TransformPoint(body.center));
            // InvariantCulture keeps a decimal point in the coordinates, so the command parses the
            // same under any culture.
            Do(string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", p.x, p.y));
        }

        public static PlayerData Data => AppJALRATRA.Get<IDataManager>().PlayerInfo;

        public static string TextAt(string path) => PlayerHost.Find(path).GetComponent<Text>().text;

        /// <summary>
        /// Tells only whether the path resolves to an object; nothing checks whether it is drawn.
        /// </summary>
        public static bool Shown(string path) => PlayerHost.Find(path) != null;

        public void Dispose()
        {
            Runtime.Reset();
            UnityEngine.Debug.Output = Console.Error;
            // An IOException while deleting is ignored, so a folder that cannot be removed does
            // not fail the test.
            try { Directory.Delete(DataPath, true); } catch (IOException) { }
        }
    }
}
