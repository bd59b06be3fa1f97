/*
 * Offers a revive after the player dies. Show opens the popup with a ten-second countdown and
 * subscribes to interstitial ad events; Hide removes those subscriptions and stops the countdown.
 * The player can watch an ad, pay gems or close, and closing or the countdown reaching zero shows
 * the game-over popup. Watching an ad freezes time and the timer manager. The ad's close and
 * failure callbacks both restore time, the timer's pause state and the saved volumes, but only a
 * close revives the player.
 */
namespace JALRATRA
{
	using UnityEngine;
	using UnityEngine.UI;
	public class WatchAnAdToContinuePopup : UIElement
	{
		private IPlayerManager		_playerManager;
		private ISoundManager		_soundManager;
		private ITimerManager		_timerManager;
		private IUIManager			_uiManager;

		private GameObject		_canvas;
		private GameObject		_popup;
		private GameObject		_popupPrefab;
		private Button			_buttonWatchAd;
		private Button			_buttonPayNow;
		private Button			_buttonClose;
		private Text			_textTimer;
		private Text			_textPrice;

		private int				_timer;
		/// <summary>
		/// Gem cost of a paid revive. It doubles after each successful payment (5, 10, 20) and
		/// persists for this popup's lifetime.
		/// </summary>
		private float			_payNowPrice = 5.0f;

		/// <summary>
		/// Volumes read from player info before an ad, written back to the sound manager when the
		/// ad closes or fails.
		/// </summary>
		private float			_curentSoundVolume;
		private float			_curentMusicVolume;

		public WatchAnAdToContinuePopup()
		{
			_playerManager = AppJALRATRA.Get<IPlayerManager>();
			_soundManager = AppJALRATRA.Get<ISoundManager>();
			_timerManager = AppJALRATRA.Get<ITimerManager>();
			_uiManager = AppJALRATRA.Get<IUIManager>();
		}

		public void Init()
		{
			_popupPrefab = Resources.Load("UI/PopUp/WatchAnAdToContinuePopup") as GameObject;
			_canvas = GameObject.Find("Canvas");
			_popup = Object.Instantiate(_popupPrefab);
			_popup.transform.SetParent(_canvas.transform, false);

			_buttonWatchAd = _popup.transform.Find("Panel_WatchAndPay/Panel_Watch/Button_Watch").GetComponent<Button>();
			_buttonPayNow = _popup.transform.Find("Panel_WatchAndPay/Panel_GiveGems/Button_PayNow").GetComponent<Button>();
			_buttonClose = _popup.transform.Find("Button_Exit").GetComponent<Button>();
			_textTimer = _popup.transform.Find("Text_Timer").GetComponent<Text>();
			_textPrice = _popup.transform.Find("Panel_WatchAndPay/Panel_GiveGems/Text_GemsScore").GetComponent<Text>();

			_buttonWatchAd.onClick.AddListener(() => { OnClickWatchAD(); });
			_buttonPayNow.onClick.AddListener(() => { OnClickPayNow(); });
			_buttonClose.onClick.AddListener(() => { OnClickClose(); });

			// _timer is still 0 here; Show sets the real countdown.
			_textTimer.text = _timer.ToString();

			Hide();
		}

		public void Update()
		{
		}

		public void Show()
		{
			_textPrice.text = _payNowPrice.ToString();
			_popup.SetActive(true);
			_buttonWatchAd.interactable = true;
			_timer = 10;
			_textTimer.text = _timer.ToString();
			// Repeating 1 s timer: each tick lowers the count from 10, so game over follows after
			// ten ticks unless the popup hides first.
			_timerManager.AddTimer(TimerToGameOver, null, 1.0f, true);

			// Subscribed only while shown; Hide removes these handlers, so a later ad close does
			// not revive the player through this popup while it is hidden.
			SupersonicManager.OnInterstitialClose += AdClosed;
			SupersonicManager.OnInterstitialShowFailure += AdShowFailure;
		}

		public void Hide()
		{
			SupersonicManager.OnInterstitialClose -= AdClosed;
			SupersonicManager.OnInterstitialShowFailure -= AdShowFailure;
			// Stopping the timer here covers every exit: payment, close, ad close and the
			// countdown ending.
			_timerManager.StopTimer(TimerToGameOver);
			_popup.SetActive(false);
		}

		private void TimerToGameOver(object[] param)
		{
			_timer--;
			_textTimer.text = _timer.ToString();
			// For example, the tenth tick takes 1 to 0, stops the timer, hides the popup and opens
			// game over.
			if (_timer <= 0)
			{
				_timerManager.StopTimer(TimerToGameOver);
				Hide();
				_uiManager.ShowPopup(Enumerators.UIElementEnum.POPUP_GAMEOVER);
			}
		}

		private void OnClickWatchAD()
		{
			_soundManager.PlaySound(Enumerators.SoundCode.CLICK, false);
			// When no interstitial is ready nothing happens, and the countdown keeps running.
			if (SupersonicManager.IsInterstitialReady)
			{
				_curentSoundVolume = AppJALRATRA.Get<IDataManager>().PlayerInfo.volumeSound;
				_curentMusicVolume = AppJALRATRA.Get<IDataManager>().PlayerInfo.volumeMusic;
				// Freezing time and pausing the timer manager halts the countdown while the ad
				// plays; the button stays disabled until the next Show.
				Time.timeScale = 0.0f;
				_buttonWatchAd.interactable = false;
				(_timerManager as TimerManager).Paused = true;
				SupersonicManager.ShowInterstitial();
			}
		}

		private void OnClickPayNow()
		{
			_soundManager.PlaySound(Enumerators.SoundCode.CLICK, false);
			if (_playerManager.GetGems >= _payNowPrice)
			{
				// Hides first, so the countdown and ad subscriptions end before the gems are
				// deducted and the player is revived.
				Hide();
				_playerManager.ChangeGems(-(int)_payNowPrice);
				(_playerManager as PlayerManager).OnRevieve();
				_payNowPrice += _payNowPrice;
			}
		}

		private void OnClickClose()
		{
			Hide();
			_soundManager.PlaySound(Enumerators.SoundCode.CLICK, false);
			_uiManager.ShowPopup(Enumerators.UIElementEnum.POPUP_GAMEOVER);
		}

		private void AdClosed()
		{
			_soundManager.VoiumAudio(_curentMusicVolume);
			_soundManager.VolumeSounds(_curentSoundVolume);
			Time.timeScale = 1.0f;
			(_timerManager as TimerManager).Paused = false;
			(_playerManager as PlayerManager).OnRevieve();
			Hide();
		}

		private void AdShowFailure()
		{
			_soundManager.VoiumAudio(_curentMusicVolume);
			_soundManager.VolumeSounds(_curentSoundVolume);
			Time.timeScale = 1.0f;
			(_timerManager as TimerManager).Paused = false;
		}
	}
}
