/*
 * Records every interstitial event raised through SupersonicEvents into an on-screen text log.
 * Handlers are attached while the component is enabled and detached when it is disabled, so
 * toggling the component stops and resumes logging without stacking duplicate handlers. Each
 * handler prepends one line, so the newest event sits at the top of the label drawn in OnGUI.
 */
using UnityEngine;

public class EventListener : MonoBehaviour {
    /// <summary>
    /// Accumulated event lines, newest first; it is only ever prepended to.
    /// </summary>
    private string _log = string.Empty;


    private void OnEnable() {
        SupersonicEvents.onInterstitialInitSuccessEvent += onInterstitialInitSuccessEvent;
        SupersonicEvents.onInterstitialInitFailedEvent += onInterstitialInitFailedEvent;
        SupersonicEvents.onInterstitialReadyEvent += onInterstitialReadyEvent;
        SupersonicEvents.onInterstitialLoadFailedEvent += onInterstitialLoadFailedEvent;
        SupersonicEvents.onInterstitialOpenEvent += onInterstitialOpenEvent;
        SupersonicEvents.onInterstitialCloseEvent += onInterstitialCloseEvent;
        SupersonicEvents.onInterstitialShowSuccessEvent += onInterstitialShowSuccessEvent;
        SupersonicEvents.onInterstitialShowFailedEvent += onInterstitialShowFailedEvent;
        SupersonicEvents.onInterstitialClickEvent += onInterstitialClickEvent;
    }


    /// <summary>
    /// Removes exactly the nine handlers added in OnEnable; the two lists must stay in step, or a
    /// handler would keep firing on a disabled or destroyed component.
    /// </summary>
    void OnDisable() {
        SupersonicEvents.onInterstitialInitSuccessEvent -= onInterstitialInitSuccessEvent;
        SupersonicEvents.onInterstitialInitFailedEvent -= onInterstitialInitFailedEvent;
        SupersonicEvents.onInterstitialReadyEvent -= onInterstitialReadyEvent;
        SupersonicEvents.onInterstitialLoadFailedEvent -= onInterstitialLoadFailedEvent;
        SupersonicEvents.onInterstitialOpenEvent -= onInterstitialOpenEvent;
        SupersonicEvents.onInterstitialCloseEvent -= onInterstitialCloseEvent;
        SupersonicEvents.onInterstitialShowSuccessEvent -= onInterstitialShowSuccessEvent;
        SupersonicEvents.onInterstitialShowFailedEvent -= onInterstitialShowFailedEvent;
        SupersonicEvents.onInterstitialClickEvent -= onInterstitialClickEvent;
    }


    private void OnGUI() {
        GUILayout.Label("Log: " + _log);
    }


    /// <summary>
    /// Each handler builds a new string from its own line plus the old log, so the whole log string
    /// is rebuilt on every event.
    /// </summary>
    void onInterstitialInitSuccessEvent() {
        _log = "onInterstitialInitSuccessEvent\n" + _log;
    }


    /// <summary>
    /// Error lines join the event name, the error code, " - " and the description, ahead of the
    /// earlier log.
    /// </summary>
    void onInterstitialInitFailedEvent(SupersonicError error) {
        _log = "onInterstitialInitFailedEvent" + error.getErrorCode() + " - " + error.getDescription() + "\n" + _log;
    }


    void onInterstitialReadyEvent() {
        _log = "onInterstitialReadyEvent\n" + _log;
    }


    void onInterstitialLoadFailedEvent(SupersonicError error) {
        _log = "onInterstitialLoadFailedEvent" + error.getErrorCode() + " - " + error.getDescription() + "\n" + _log;
    }

    void onInterstitialOpenEvent() {
        _log = "onInterstitialOpenEvent\n" + _log;
    }


    void onInterstitialCloseEvent() {
        _log = "onInterstitialCloseEvent\n" + _log;
    }


    void onInterstitialShowSuccessEvent() {
        _log = "onInterstitialShowSuccessEvent\n" + _log;
    }


    void onInterstitialShowFailedEvent(SupersonicError error) {
        _log = "onInterstitialShowFailedEvent" + error.getErrorCode() + " - " + error.getDescription() + "\n" + _log;
    }

    void onInterstitialClickEvent() {
        _log = "onInterstitialClickEvent\n" + _log;
    }
}
