// Stand-in for the Google Play expansion-file downloader. This machine is not an Android device,
// so RunningOnAndroid is false unless a test's own settings say otherwise; the expansion folder
// and the main file's presence are settings too.
public static class GooglePlayDownloader
{
    /// <summary>Stand-in setting: whether the device counts as Android.</summary>
    public static bool IsAndroid { get; set; }

    /// <summary>Stand-in setting: the expansion folder, or null when storage is missing.</summary>
    public static string ExpansionFolder { get; set; }

    /// <summary>Stand-in setting: the main expansion file once present, else null.</summary>
    public static string MainFile { get; set; }

    /// <summary>How many fetches were asked for.</summary>
    public static int Fetches { get; private set; }

    public static bool RunningOnAndroid() { return IsAndroid; }
    public static string GetExpansionFilePath() { return ExpansionFolder; }
    public static string GetMainOBBPath(string expansionFilePath) { return MainFile; }
    public static string GetPatchOBBPath(string expansionFilePath) { return null; }
    public static void FetchOBB() { Fetches++; }
}
