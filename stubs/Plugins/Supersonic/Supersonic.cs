// Stand-in for the Supersonic ad SDK: no network and no ads. init raises init success, load raises
// ready, show raises open, show success and close (or, with ShowFails set, show failed). Each
// handler is called on its own and an exception in one is logged, as the SDK's callbacks are.
using System;
using UnityEngine;

public static class Supersonic
{
    public static class Agent
    {
        /// <summary>Stand-in setting: when true, a show fails instead of showing.</summary>
        public static bool ShowFails { get; set; }

        public static void start() { }
        public static void shouldTrackNetworkState(bool track) { }
        public static void validateIntegration() { }
        public static void onPause() { }
        public static void onResume() { }
        /// <summary>
        /// Returns a fixed string, not the version of any real plugin.
        /// </summary>
        public static string pluginVersion() { return "stand-in 1.0"; }

        public static void initInterstitial(string appKey, string userId)
        {
            SupersonicEvents.Raise(SupersonicEvents.onInterstitialInitSuccessEvent);
        }

        /// <summary>
        /// Raises ready within the call with no loading at all, whereas the real SDK fetches an ad
        /// over the network and answers later.
        /// </summary>
        public static void loadInterstitial()
        {
            SupersonicEvents.Raise(SupersonicEvents.onInterstitialReadyEvent);
        }

        public static void showInterstitial()
        {
            if (ShowFails)
            {
                SupersonicEvents.Raise(SupersonicEvents.onInterstitialShowFailedEvent, new SupersonicError(520, "show failed (stand-in setting)"));
                return;
            }
            SupersonicEvents.Raise(SupersonicEvents.onInterstitialOpenEvent);
            SupersonicEvents.Raise(SupersonicEvents.onInterstitialShowSuccessEvent);
            SupersonicEvents.Raise(SupersonicEvents.onInterstitialCloseEvent);
        }
    }
}

public static class SupersonicEvents
{
    public static Action onInterstitialInitSuccessEvent;
    public static Action<SupersonicError> onInterstitialInitFailedEvent;
    public static Action onInterstitialReadyEvent;
    public static Action<SupersonicError> onInterstitialLoadFailedEvent;
    public static Action onInterstitialOpenEvent;
    public static Action onInterstitialCloseEvent;
    public static Action onInterstitialShowSuccessEvent;
    public static Action<SupersonicError> onInterstitialShowFailedEvent;
    public static Action onInterstitialClickEvent;
    public static Action<bool> onVideoAvailabilityChangedEvent;

    internal static void Raise(Action handlers)
    {
        if (handlers == null) return;
        foreach (Action h in handlers.GetInvocationList())
        {
            try { h(); } catch (Exception e) { Debug.LogException(e); }
        }
    }

    internal static void Raise(Action<SupersonicError> handlers, SupersonicError error)
    {
        if (handlers == null) return;
        foreach (Action<SupersonicError> h in handlers.GetInvocationList())
        {
            try { h(error); } catch (Exception e) { Debug.LogException(e); }
        }
    }
}

public class SupersonicError
{
    readonly int _code;
    readonly string _description;

    public SupersonicError(int code, string description)
    {
        _code = code;
        _description = description;
    }

    public int getCode() { return _code; }
    public int getErrorCode() { return _code; }
    public string getDescription() { return _description; }
    public override string ToString() { return _code + " : " + _description; }
}
