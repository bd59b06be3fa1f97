using UnityEngine;

public class SupersonicManager : MonoBehaviour 
{
    public const string AndroidAppKey = "YOUR_ANDROID_APP_KEY";
	public const string iOSAppKey = "YOUR_IOS_APP_KEY";

    // delay in seconds between each ad-check
    private const float _adCheckInterval = 5.0f;
	// time elapsed since last ad check in seconds
	private float _elapsedTime;

    public static bool IsInterstitialReady { get; private set; }

    public delegate void InterstitialShowHandler();
	public static event InterstitialShowHandler OnInterstitialClose;
    public static event InterstitialShowHandler OnInterstitialShowFailure;

    public SupersonicManager()
    {
        IsInterstitialReady = false;
    }

	// The Awake function is the first function called in the script.
	private void Awake()
	{
		// Don't destroy this gameobject if a new level is loaded.
		DontDestroyOnLoad(this);
	}

	private void Start()
    {
		// ensure SDK inits iteself before going any further
		Supersonic.Agent.start();
		string userID = SystemInfo.deviceUniqueIdentifier;
		// Only the Android key is passed on, whatever the platform.
		string appKey = AndroidAppKey;

        // Get Ready callbacks
        SupersonicEvents.onInterstitialInitSuccessEvent += InterstitialInitSuccessEvent;

        SupersonicEvents.onInterstitialReadyEvent += InterstitialReadyEvent;
        SupersonicEvents.onInterstitialShowFailedEvent += InterstitialShowFailedEvent;
        SupersonicEvents.onInterstitialCloseEvent += InterstitialCloseEvent;

        // Mediation Callbacks
        SupersonicEvents.onVideoAvailabilityChangedEvent += VideoAvailabilityChangedEvent;

        // Set to true to track the device connectivity state in SDK, this means that if an ad fails to load, and the network is not reachable, 
        // the SDK will wait until a callback is triggered for ‘onNetworkStateChanged’ before sending the next ad request.
        Supersonic.Agent.initInterstitial(appKey, userID);
        // Network tracking is switched on after the interstitial init call, not before it.
        Supersonic.Agent.shouldTrackNetworkState(true);
        Supersonic.Agent.validateIntegration();
	}
		
    
    #region SSA events
    private static void InterstitialInitSuccessEvent()
    {
        Supersonic.Agent.loadInterstitial();
	}

    /// <summary>
    /// Not subscribed in Start, so a failed load never clears the ready flag through this handler.
    /// </summary>
    private static void InterstitialLoadFailedEvent(SupersonicError error)
    {
        IsInterstitialReady = false;
    }

    private static void InterstitialReadyEvent()
    {
        IsInterstitialReady = true;
    }

    /// <summary>
    /// Shows the interstitial if it is ready, otherwise requests a new one.
    /// </summary>
    public static void ShowInterstitial()
    {
        if (IsInterstitialReady)
        {
            Supersonic.Agent.showInterstitial();
        }
        else
        {
            Supersonic.Agent.loadInterstitial();
        }
    }

    private static void InterstitialCloseEvent()
    {
        // A shown interstitial is used up, so the flag is cleared before the next load is
        // requested.
        IsInterstitialReady = false;

        // Request the next interstitial so that one is cached for later.
        Supersonic.Agent.loadInterstitial();

        if (OnInterstitialClose != null)
        {
            OnInterstitialClose();
        }
    }

    private static void InterstitialShowFailedEvent(SupersonicError error)
    {
        // A failed show is treated the same as a close: the flag is cleared and a fresh load
        // starts.
        IsInterstitialReady = false;

        Supersonic.Agent.loadInterstitial();

        if (OnInterstitialShowFailure != null)
        {
            OnInterstitialShowFailure();
        }
    }

    #endregion

    #region Mediation callbacks

    private static void VideoAvailabilityChangedEvent(bool isAvailable)
    {
        if (isAvailable)
        {
            // Availability only triggers a load; the ready flag is set later, by
            // InterstitialReadyEvent.
            Supersonic.Agent.loadInterstitial();
        }
        else
        {
            IsInterstitialReady = false;
        }
    }
    #endregion

    private void Update()
	{
		// Do we have to check if there is an ad?
		if (_elapsedTime > _adCheckInterval)
		{
			if (!IsInterstitialReady)
			{
				Supersonic.Agent.loadInterstitial();
			}
			// Resets whether or not a load was requested, so a ready ad stops any reloads until
			// the timer next expires.
			_elapsedTime = 0.0f;
		}
		else
		{
			_elapsedTime += Time.deltaTime;
		}
	}

	private void OnApplicationPause(bool isPaused)
	{
		if (isPaused)
		{
			Supersonic.Agent.onPause();
		}
		else
		{
			Supersonic.Agent.onResume();
		}
	}
}
