using UnityEngine;

/// <summary>
/// The ad demo's start settings: the app key and the user id that ShowInterstitialScript passes to
/// the ad SDK's init.
/// </summary>
public static class MyAppStart
{
    public static string appKey = SupersonicManager.AndroidAppKey;
    public static string uniqueUserId = SystemInfo.deviceUniqueIdentifier;
}
