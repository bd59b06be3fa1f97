/*
 * Runs the in-game HUD during the tutorial. Init builds the page from a prefab under the scene
 * Canvas, binds its widgets and listeners, and leaves it hidden. Show subscribes to player, enemy,
 * animation, state and input manager events and resumes the tutorial manager. Hide pauses the
 * tutorial manager and removes the same subscriptions, so the handlers only fire while the page is
 * visible. Health pips and portraits follow _damageCounter: hits lower it, while revive or the
 * health button raise it. Entering the boss state dims the power-up buttons, shows a tap combo and
 * queues timers that hide the page and drain the khanage slider to zero.
 */
namespace JALRATRA
{
	using UnityEngine;
	using UnityEngine.UI;

	public class TutorialPage : UIElement
	{
		private ISoundManager			_soundManager;
		private IUIManager				_uiManager;
		private IPlayerManager			_playerManager;
		private IEnemyManager			_enemyManager;
		private IStateManager			_stateManager;
		private ITimerManager			_timerManager;
		private IInputManager			_inputManager;
		private TutorialManager			_tutorialManager;

		private GameObject				_canvas;
		private GameObject				_page;
		private GameObject				_pagePrefab;
		private Image					_imageHealthUpScoreBackground;
		private Image					_imageHealthUp;
		private Image					_imageShieldUpScoreBackground;
		private Image					_imageShieldUp;
		private Image					_imageFaceInKhanage;

		private Button					_buttonPause;
		private Button					_buttonHealthUp;
		private Button					_buttonShieldUp;

		private Text					_textLevel;
		private Text					_textRound;
		private Text					_textKO;
		private Text					_textHealthUp;
		private Text					_textShieldUp;
		private Text					_textCombo;
		private Text					_textComboScore;
		private Slider					_sliderKhanage;
		private Color					_colorTransparent;
		/// <summary>
		/// Five health pips, indexed 0 to 4; pip i is the fill image inside Image_EmptyPart(i+1).
		/// </summary>
		private Image[]					_imagesHealthPoint = new Image[5];
		/// <summary>
		/// Six portrait icons. Hits and the health button address them by _damageCounter (1 to 5),
		/// so index 0 is only ever shown by the code here, never hidden.
		/// </summary>
		private Image[]					_imagePortret = new Image[6];
		/// <summary>
		/// Remaining health pips, from 0 to 5. It is decremented only while above 0 and incremented
		/// only while below 5.
		/// </summary>
		private int						_damageCounter;
		/// <summary>
		/// Taps counted during the boss phase; reset to 0 when that phase starts.
		/// </summary>
		private int						_comboCounter;
		/// <summary>
		/// Seconds of slider drain accumulated by TimerKhanageNull, reset when the boss phase
		/// starts.
		/// </summary>
		public float ElapsedTime;
		/// <summary>
		/// Duration in seconds over which the khanage slider drains from its max to its min.
		/// </summary>
		public float TotalTime = 4.5f;

		public TutorialPage()
		{
			_playerManager = AppJALRATRA.Get<IPlayerManager>();
			_uiManager = AppJALRATRA.Get<IUIManager>();
			_soundManager = AppJALRATRA.Get<ISoundManager>();
			_enemyManager = AppJALRATRA.Get<IEnemyManager>();
			_stateManager = AppJALRATRA.Get<IStateManager>();
			_timerManager = AppJALRATRA.Get<ITimerManager>();
			_inputManager = AppJALRATRA.Get<IInputManager>();
			_tutorialManager = AppJALRATRA.Get<ITutorialManager>() as TutorialManager;
		}

		public void Init()
		{
			_canvas = GameObject.Find("Canvas");
			_pagePrefab = Resources.Load("UI/TutorialPage") as GameObject;
			_page = Object.Instantiate(_pagePrefab);
			// worldPositionStays is false, so the instance keeps its prefab layout relative to the
			// Canvas.
			_page.transform.SetParent(_canvas.transform, false);

			_buttonPause = _page.transform.Find("Button_Pause").GetComponent<Button>();
			_buttonHealthUp = _page.transform.Find("Buttom_Health").GetComponent<Button>();
			_buttonShieldUp = _page.transform.Find("Buttom_Shield").GetComponent<Button>();

			_textRound = _page.transform.Find("TopLeft_Panel/Text_RoundScore").GetComponent<Text>();
			_textKO = _page.transform.Find("TopRight_Panel/Text_KoScore").GetComponent<Text>();
			_textHealthUp = _page.transform.Find("Buttom_Health/Image_GradientBackgroud/Image_HealthScoreBackground/Text_HealthScore").GetComponent<Text>();
			_textShieldUp = _page.transform.Find("Buttom_Shield/Image_GradientBackgroud/Image_ShieldScoreBackground/Text_HealthScore").GetComponent<Text>();

			_textCombo = _page.transform.Find("TopLeft_Panel/Text_Combo").GetComponent<Text>();
			_textComboScore = _page.transform.Find("TopLeft_Panel/Text_ComboScore").GetComponent<Text>();
			_sliderKhanage = _page.transform.Find("TopLeft_Panel/Slider_Khanage").GetComponent<Slider>();

			for (var i = 0; i < _imagesHealthPoint.Length; i++)
			{
				// Paths are built from 1-based names; for example, i = 0 finds
				// TopLeft_Panel/Image_EmptyPart1/Image_FullPart1.
				_imagesHealthPoint[i] = _page.transform.Find("TopLeft_Panel/Image_EmptyPart" + (i + 1) + "/Image_FullPart" + (i + 1)).GetComponent<Image>();
			}

			for (var i = 0; i < _imagePortret.Length; i++)
			{
				_imagePortret[i] = _page.transform.Find("TopLeft_Panel/Image_PlayerIcon" + (i + 1)).GetComponent<Image>();
			}

			// The seventh icon is kept apart from the portrait array. It stays disabled until the
			// slider reaches KhanageMaxValue or the boss phase starts.
			_imageFaceInKhanage = _page.transform.Find("TopLeft_Panel/Image_PlayerIcon7").GetComponent<Image>();
			_imageFaceInKhanage.enabled = false;

			_imageHealthUpScoreBackground = _page.transform.Find("Buttom_Health/Image_GradientBackgroud/Image_HealthScoreBackground").GetComponent<Image>();
			_imageHealthUp = _page.transform.Find("Buttom_Health/Image_GradientBackgroud/Image_Health").GetComponent<Image>();

			_imageShieldUpScoreBackground = _page.transform.Find("Buttom_Shield/Image_GradientBackgroud/Image_ShieldScoreBackground").GetComponent<Image>();
			_imageShieldUp = _page.transform.Find("Buttom_Shield/Image_GradientBackgroud/Image_Shield").GetComponent<Image>();
			// Listeners run in registration order, so the pause popup opens and time freezes
			// before the tutorial manager's own pause handler runs.
			_buttonPause.onClick.AddListener(OnClickPause);
			_buttonPause.onClick.AddListener(_tutorialManager.OnPauseClicked);
			_buttonHealthUp.onClick.AddListener(OnClickAddHealth);
			_buttonShieldUp.onClick.AddListener(OnClickAddShield);

			_textHealthUp.text = _playerManager.GetCurrentHealthUp.ToString();
			_textShieldUp.text = _playerManager.GetCurrentShieldhUp.ToString();

			// Starts with five pips, the most the hit and heal handlers allow.
			_damageCounter = 5;
			_comboCounter = 0;
			_textComboScore.text = _comboCounter.ToString();
			_textRound.text = 1.ToString();
			_textKO.text = 0.ToString();

			_sliderKhanage.minValue = 0;
			// This 0 to 60 range holds until the enemy manager raises SetKhanageMaxValue.
			_sliderKhanage.maxValue = 60;
			_sliderKhanage.value = 0;
			_textCombo.gameObject.SetActive(false);
			_textComboScore.gameObject.SetActive(false);

			// Both tracks are stopped first, so the looped MAIN_STAGE track starts fresh whichever
			// track was playing.
			_soundManager.StopPlaying(Enumerators.SoundCode.MENU);
			_soundManager.StopPlaying(Enumerators.SoundCode.MAIN_STAGE);

			_soundManager.PlaySound(Enumerators.SoundCode.MAIN_STAGE, true);

			// Init leaves the page hidden, which also pauses the tutorial manager; Show must be
			// called to display it.
			Hide();
		}

		public void Update()
		{
		}

		/// <summary>
		/// Subscribes through casts to the concrete manager classes, so the registered services
		/// must be those classes for the += calls to succeed.
		/// </summary>
		public void Show()
		{
			_page.SetActive(true);

			(_playerManager as PlayerManager).BelvitoWasDieEvent += OnBelvitoWasDieEvent;
			(_playerManager as PlayerManager).BelvitoReviveEvent += OnBelvitoReviveEvent;
			(_enemyManager as EnemyManager).HitPlayerEvent += OnHitPlayerEvent;
			(_enemyManager as EnemyManager).SetWaveNumberCounter += OnSetWaveNumberCounter;
			(_enemyManager as EnemyManager).SetKOCounter += OnSetKOCounter;
			(_enemyManager as EnemyManager).SetKhanageMaxValue += OnSetKhanageMaxValue;
			(_enemyManager as EnemyManager).SetKhanageSliderValue += OnSetKhanageSliderValue;
			(AppJALRATRA.Get<IAnimationManager>() as AnimationManager).HitPlayerEvent += OnHitPlayerEvent;
			(_stateManager as StateManager).OnChangeGamePlayState += OnChangeGamePlayState;
			(_inputManager as InputManager).PlayerTapEvent += OnPlayerTapEvent;
		 // Resumes the tutorial only after the page is active and listening.
		 _tutorialManager.OnResumeClicked();
		}

		public void Hide()
		{
			// Removes exactly the handlers Show added. Calling Hide from Init before any Show is
			// harmless, because removing an absent delegate leaves the invocation list unchanged.
			_tutorialManager.OnPauseClicked();
			(_playerManager as PlayerManager).BelvitoWasDieEvent -= OnBelvitoWasDieEvent;
			(_playerManager as PlayerManager).BelvitoReviveEvent -= OnBelvitoReviveEvent;
			(_enemyManager as EnemyManager).HitPlayerEvent -= OnHitPlayerEvent;
			(_enemyManager as EnemyManager).SetWaveNumberCounter -= OnSetWaveNumberCounter;
			(_enemyManager as EnemyManager).SetKOCounter -= OnSetKOCounter;
			(_enemyManager as EnemyManager).SetKhanageMaxValue -= OnSetKhanageMaxValue;
			(_enemyManager as EnemyManager).SetKhanageSliderValue -= OnSetKhanageSliderValue;
			(AppJALRATRA.Get<IAnimationManager>() as AnimationManager).HitPlayerEvent -= OnHitPlayerEvent;
			(_stateManager as StateManager).OnChangeGamePlayState -= OnChangeGamePlayState;
			(_inputManager as InputManager).PlayerTapEvent -= OnPlayerTapEvent;

			_page.SetActive(false);
		}

		private void OnChangeGamePlayState(Enumerators.GamePlayState gamePlayState)
		{
			switch (gamePlayState)
			{
				case Enumerators.GamePlayState.FIGHT_WITH_MINIONS:
					// Skips the update when Init has not yet bound the widgets.
					if (_imageHealthUpScoreBackground != null)
					{
						_imageFaceInKhanage.enabled = false;
						// Copies the current colour and restores only its alpha to 1, so the
						// power-up graphics return to full opacity after the boss phase dimmed
						// them to 0.3.
						_colorTransparent = _imageHealthUpScoreBackground.color;
						_colorTransparent.a = 1.0f;
						_imageHealthUpScoreBackground.color = _colorTransparent;
						_imageHealthUp.color = _colorTransparent;
						_imageShieldUpScoreBackground.color = _colorTransparent;
						_imageShieldUp.color = _colorTransparent;
						_buttonHealthUp.interactable = true;
						_buttonShieldUp.interactable = true;
						_buttonPause.interactable = true;
						_textCombo.gameObject.SetActive(false);
						_textComboScore.gameObject.SetActive(false);

						// In the FILL_KHANAGE tutorial phase, the pips, portraits and slider are
						// re-shown even during minion fights.
						if(_tutorialManager.CurrentPhase == TutorialManager.Phase.FILL_KHANAGE)
						{
							ShowKhanageUI();
						}
					}
					break;
				case Enumerators.GamePlayState.FIGHT_WITH_BOSS:
					if (_imageHealthUpScoreBackground != null)
					{
						ShowKhanageUI();
						_imageFaceInKhanage.enabled = true;
						_imageFaceInKhanage.gameObject.SetActive(true);

						// The combo restarts and the score text first shows the boss's lives in
						// blue as the target; OnPlayerTapEvent then overwrites it with the tap
						// count.
						_comboCounter = 0;
						_textComboScore.text = _enemyManager.GetBossLives.ToString();
						_textComboScore.color = Color.blue;
						// Reset so the drain later started by TimerToKhanageNull begins at the
						// slider's maximum.
						ElapsedTime = 0;

						_colorTransparent = _imageHealthUpScoreBackground.color;
						// Dims the power-up graphics to 30% opacity; the next lines disable all
						// three buttons for the boss fight.
						_colorTransparent.a = 0.3f;
						_imageHealthUpScoreBackground.color = _colorTransparent;
						_imageHealthUp.color = _colorTransparent;
						_imageShieldUpScoreBackground.color = _colorTransparent;
						_imageShieldUp.color = _colorTransparent;
						_buttonHealthUp.interactable = false;
						_buttonShieldUp.interactable = false;
						_buttonPause.interactable = false;
						// Zero-delay one-shot timer: the page hides on the timer manager's next
						// run, which also removes its event subscriptions.
						_timerManager.AddTimer(TimerToStartBossFight, null, 0f, false);
						// After 2.22 s, a one-shot timer starts the repeating drain of the khanage
						// slider.
						_timerManager.AddTimer(TimerToKhanageNull, null, 2.22f, false);
						_textCombo.gameObject.SetActive(true);
						_textComboScore.gameObject.SetActive(true);
					}
					break;
				case Enumerators.GamePlayState.PAUSE:
					break;
			}
		}

		/// <summary>
		/// Subscribed to both the enemy manager and the animation manager, so each raised hit event
		/// removes one pip.
		/// </summary>
		private void OnHitPlayerEvent()
		{
			if (_damageCounter > 0)
			{
				// With five pips left, this hides pip 4 and portrait 5. At one pip it hides pip 0
				// and portrait 1, and the counter then stays at 0.
				_imagesHealthPoint[_damageCounter-1].gameObject.SetActive(false);
				_imagePortret[_damageCounter].gameObject.SetActive(false);
				_damageCounter--;
			}
		}

		/// <summary>
		/// Restores full health and re-shows every pip and all six portraits.
		/// </summary>
		private void OnBelvitoReviveEvent()
		{
			_damageCounter = 5;
			for (var i = 0; i <5; i++)
			{
				_imagesHealthPoint[i].gameObject.SetActive(true);
				_imagePortret[i].gameObject.SetActive(true);
			}
			_imagePortret[5].gameObject.SetActive(true);
		}

		private void OnBelvitoWasDieEvent()
		{
			// Opens the watch-ad popup 2.458 s after the death event.
			_timerManager.AddTimer(TimerToAD, null, 2.458f, false);
		}

		private void OnClickAddHealth()
		{
			// Heals only while the player has lives, holds a health power-up and has fewer than
			// five pips. For example, at 3 pips the counter becomes 4, re-showing pip 3 and
			// portrait 4. The click sound plays either way.
			if(_playerManager.GetLives > 0 && _playerManager.GetCurrentHealthUp > 0 && _damageCounter < 5)
			{
				_damageCounter++;
				_imagesHealthPoint[_damageCounter - 1].gameObject.SetActive(true);
				_imagePortret[_damageCounter].gameObject.SetActive(true);
				_playerManager.GetLives++;
				_playerManager.GetCurrentHealthUp--;
				_textHealthUp.text = _playerManager.GetCurrentHealthUp.ToString();
				(_playerManager as PlayerManager).HealthPowerUp();
			}
			_soundManager.PlaySound(Enumerators.SoundCode.CLICK, false);
		}

		private void OnClickAddShield()
		{
			// A shield takes no pip slot, so only lives and remaining shield power-ups are
			// checked.
			if(_playerManager.GetLives > 0 && _playerManager.GetCurrentShieldhUp > 0)
			{
				_playerManager.GetCurrentShieldhUp--;
				_textShieldUp.text = _playerManager.GetCurrentShieldhUp.ToString();
				(_playerManager as PlayerManager).ShieldPowerUp();
			}
			_soundManager.PlaySound(Enumerators.SoundCode.CLICK, false);
		}

		private void OnClickPause()
		{
			_uiManager.ShowPopup(Enumerators.UIElementEnum.TUTORIAL_POPUP_PAUSE);
			_soundManager.PlaySound(Enumerators.SoundCode.CLICK, false);
			// Freezes scaled time; TutorialPausePopup sets it back to 1 on continue or on return
			// to the main menu.
			Time.timeScale = 0.0f;
		}

		private void TimerToStartBossFight(object[] param)
		{
			Hide();
		}

		private void OnPlayerTapEvent()
		{
			_comboCounter++;
			_textComboScore.text = _comboCounter.ToString();
			// The text is red while taps are below the boss's lives and green once they reach that
			// count; for example, with 20 lives the 20th tap turns it green.
			_textComboScore.color =  _comboCounter < _enemyManager.GetBossLives ? Color.red : Color.green;
		}

		private void TimerToKhanageNull(object[] param)
		{
			// Starts a repeating 0.01 s timer that drives TimerKhanageNull.
			_timerManager.AddTimer(TimerKhanageNull, null, 0.01f, true);
		}

		private void TimerKhanageNull(object[] param)
		{
			ElapsedTime += 0.01f;
			// Lerp clamps t to the 0 to 1 range. With TotalTime 4.5 and a max of 55, 2.25 s in
			// gives 27.5, and the value reaches 0 at 4.5 s.
			_sliderKhanage.value = Mathf.Lerp(_sliderKhanage.maxValue, _sliderKhanage.minValue, ElapsedTime / TotalTime);
			// Below 1, the slider snaps to 0 and the repeating timer is stopped, ending the drain.
			if(_sliderKhanage.value < 1)
			{
				_sliderKhanage.value = 0;
				_timerManager.StopTimer(TimerKhanageNull);
			}
		}

		private void TimerToAD(object[] param)
		{
			_uiManager.ShowPopup(Enumerators.UIElementEnum.POPUP_WATCH_AD);
		}

		private void OnSetWaveNumberCounter()
		{
			if (_textRound != null)
			{
				_textRound.text = _enemyManager.CurrentWaveNumber.ToString();
			}
		}

		private void OnSetKOCounter()
		{
			if (_textKO != null)
			{
				_textKO.text = _enemyManager.KOCounter.ToString();
			}
		}

		private void OnSetKhanageMaxValue()
		{
			_sliderKhanage.minValue = 0;
			// Leaves 10% headroom above the enemy manager's value; for example, 50 gives a slider
			// max of 55, so a value equal to KhanageMaxValue does not reach the end of the bar.
			_sliderKhanage.maxValue = _enemyManager.KhanageMaxValue + _enemyManager.KhanageMaxValue / 10;
		}

		private void OnSetKhanageSliderValue(int value)
		{
			_sliderKhanage.value = value;
			// The extra icon appears once the value reaches KhanageMaxValue; a maximum of 0 or
			// below never enables it.
			if (_sliderKhanage.value >= _enemyManager.KhanageMaxValue && _enemyManager.KhanageMaxValue > 0)
			{
				_imageFaceInKhanage.enabled = true;
			}
		}

		/// <summary>
		/// Re-activates every pip, every portrait, the extra icon's object and the slider,
		/// regardless of _damageCounter.
		/// </summary>
		private void ShowKhanageUI()
		{
			for (var i = 0; i < _imagesHealthPoint.Length; i++)
			{
				_imagesHealthPoint[i].gameObject.SetActive(true);
			}

			for (var i = 0; i < _imagePortret.Length; i++)
			{
				_imagePortret[i].gameObject.SetActive(true);
			}

			_imageFaceInKhanage.gameObject.SetActive(true);
			_sliderKhanage.gameObject.SetActive(true);
		}
	}
}
