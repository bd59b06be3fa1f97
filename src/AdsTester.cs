/*
 * Debug overlay, kept alive across scene loads, that shows whether an interstitial is ready, shows
 * one on a button press and logs each press newest first.
 */
using UnityEngine;

public class AdsTester : MonoBehaviour {
    public GUIStyle _style;

    private string _log = string.Empty;


    private void Awake() {
        DontDestroyOnLoad(this);
    }


    private void OnGUI() {
        GUILayout.Label("IsReady: " + SupersonicManager.IsInterstitialReady, _style);

        if (GUILayout.Button("Show Interstitial", _style)) {
            SupersonicManager.ShowInterstitial();
            _log = "Click \n" + _log;
        }
        GUILayout.Label("Log: " + _log, _style);
    }
}
