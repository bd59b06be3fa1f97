/*
 * Drives a three-step interstitial test screen: initialize, then load, then show. Start looks up
 * the buttons and their labels by name, disables Load and Show, and greys their text. Supersonic
 * callbacks then unlock the next step: init success enables Load, a ready event enables Show, and
 * a finished or failed show disables Show again. The button handlers only log and forward to
 * Supersonic.Agent; the callbacks are attached in Start and detached in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowInterstitialScript : MonoBehaviour
{
	/// <summary>
	/// Set in Start before the callbacks are subscribed, so these references exist before any
	/// handler can use them.
	/// </summary>
	private GameObject InitButton;
	private GameObject InitText;
	private GameObject LoadButton;
	private GameObject LoadText;
	private GameObject ShowButton;
	private GameObject ShowText;

    // Use this for initialization
    void Start ()
	{	
		Debug.Log("ShowInterstitialScript Start called");
		// GameObject.Find returns only active objects with this exact name; a missing one yields
		// null, and the GetComponent calls below would then throw.
		InitButton = GameObject.Find("InitInterstitial");
		InitText = GameObject.Find("InitInterstitialText");
		LoadButton = GameObject.Find("LoadInterstitial");
		LoadButton.GetComponent<Button>().interactable = false;
		LoadText = GameObject.Find("LoadInterstitialText");
		LoadText.GetComponent<Text>().color = Color.grey;
		ShowButton = GameObject.Find("ShowInterstitial");
		ShowButton.GetComponent<Button>().interactable = false;
		ShowText = GameObject.Find("ShowInterstitialText");
		ShowText.GetComponent<Text>().color = Color.grey;	

		//register to interstitial events
		SupersonicEvents.onInterstitialInitSuccessEvent += InterstitialInitSuccessEvent;
		SupersonicEvents.onInterstitialInitFailedEvent += InterstitialInitFailEvent;
		SupersonicEvents.onInterstitialReadyEvent += InterstitialReadyEvent;
		SupersonicEvents.onInterstitialLoadFailedEvent += InterstitialLoadFailedEvent;
		SupersonicEvents.onInterstitialShowSuccessEvent += InterstitialShowSuccessEvent;
		SupersonicEvents.onInterstitialShowFailedEvent += InterstitialShowFailEvent;
		SupersonicEvents.onInterstitialClickEvent += InterstitialAdClickedEvent;
		SupersonicEvents.onInterstitialOpenEvent += InterstitialAdOpenedEvent;
		SupersonicEvents.onInterstitialCloseEvent += InterstitialAdClosedEvent;
	}
	
	// The events are static: a destroyed screen leaves them, so a reloaded one is not called twice.
	void OnDestroy ()
	{
		SupersonicEvents.onInterstitialInitSuccessEvent -= InterstitialInitSuccessEvent;
		SupersonicEvents.onInterstitialInitFailedEvent -= InterstitialInitFailEvent;
		SupersonicEvents.onInterstitialReadyEvent -= InterstitialReadyEvent;
		SupersonicEvents.onInterstitialLoadFailedEvent -= InterstitialLoadFailedEvent;
		SupersonicEvents.onInterstitialShowSuccessEvent -= InterstitialShowSuccessEvent;
		SupersonicEvents.onInterstitialShowFailedEvent -= InterstitialShowFailEvent;
		SupersonicEvents.onInterstitialClickEvent -= InterstitialAdClickedEvent;
		SupersonicEvents.onInterstitialOpenEvent -= InterstitialAdOpenedEvent;
		SupersonicEvents.onInterstitialCloseEvent -= InterstitialAdClosedEvent;
	}

	// Update is called once per frame
	void Update ()
	{
		
	}

	public void InitInterstitialButtonClicked()
	{	
		Debug.Log("InitInterstitialButtonClicked");
		// Uses the app key and user id from MyAppStart; success arrives later through
		// InterstitialInitSuccessEvent, which unlocks Load.
		Supersonic.Agent.initInterstitial (MyAppStart.appKey, MyAppStart.uniqueUserId);
	
	}

	public void LoadInterstitialButtonClicked()
	{
		Debug.Log("LoadInterstitialButtonClicked");
		// The Load button becomes interactable only after init success; the outcome comes back as
		// the ready or load-failed event.
		Supersonic.Agent.loadInterstitial();
	}

	public void ShowInterstitialButtonClicked()
	{
		Debug.Log("ShowInterstitialButtonClicked");
		// Either a successful or a failed show greys Show out again, so the next show needs a
		// fresh ready event.
		Supersonic.Agent.showInterstitial();
	}

	//events that called from Supersonic

	void InterstitialInitSuccessEvent ()
	{
		Debug.Log("I got InterstitialInitSuccessEvent");
		LoadText.GetComponent<Text>().color = Color.blue;
		LoadButton.GetComponent<Button>().interactable = true;
	}

	void InterstitialReadyEvent()
	{
		Debug.Log ("I got InterstitialReadyEvent");
		ShowText.GetComponent<Text>().color = Color.blue;
		ShowButton.GetComponent<Button>().interactable = true;
	}

	/// <summary>
	/// Changes no buttons, so Load stays enabled and loading can be retried.
	/// </summary>
	void InterstitialLoadFailedEvent(SupersonicError error)
	{
		Debug.Log ("I got InterstitialLoadFailedEvent, code: " + error.getCode() + ", description : " + error.getDescription());
	}
	
	/// <summary>
	/// Changes no buttons, so Load stays disabled and init can be retried.
	/// </summary>
	void InterstitialInitFailEvent (SupersonicError error)
	{
		Debug.Log ("I got InterstitialInitFailEvent, code :  " + error.getCode() + ", description : " + error.getDescription());
	}
	
	void InterstitialShowSuccessEvent()
	{
		Debug.Log ("I got InterstitialShowSuccessEvent");
		ShowButton.GetComponent<Button>().interactable = false;
		ShowText.GetComponent<Text>().color = Color.grey;
	}

	void InterstitialShowFailEvent (SupersonicError error)
	{
		Debug.Log ("I got InterstitialShowFailEvent, code :  " + error.getCode() + ", description : " + error.getDescription());
		ShowButton.GetComponent<Button>().interactable = false;
		ShowText.GetComponent<Text>().color = Color.grey;
	}
	
	void InterstitialAdClickedEvent ()
	{
		Debug.Log ("I got InterstitialAdClickedEvent");
	}
	
	void InterstitialAdOpenedEvent ()
	{
		Debug.Log ("I got InterstitialAdOpenedEvent");
	}
	
	void InterstitialAdClosedEvent ()
	{
		Debug.Log ("I got InterstitialAdClosedEvent");
	}
}
