/*
 * Runs the in-game HUD. Init builds the page from the MainGamePage prefab under the Canvas, caches
 * its widgets by hierarchy path, wires the three buttons and ends hidden. Show attaches handlers
 * to player, enemy, animation, state and input manager events, and Hide detaches them, so the two
 * must stay paired. Hits and heals move _damageCounter, which picks the health pip and portrait to
 * toggle. A switch to the boss fight dims and locks the power-up buttons, shows the tap combo, and
 * starts timers that drain the khanage slider to zero.
 */
using UnityEngine;
using UnityEngine.UI;
using JALRATRA;

namespace JALRATRA {
	public class GamePage : UIElement {
		
		private ISoundManager _soundManager;
		private IUIManager _uiManager;
		private IPlayerManager _playerManager;
		private IEnemyManager _enemyManager;
		private IStateManager _stateManager;
		private ITimerManager _timerManager;
		private IInputManager _inputManager;
		
		private GameObject _canvas;
		private GameObject _page;
		private GameObject _pagePrefab;

		private Image _imageHealthUpScoreBackground;
		private Image _imageHealthUp;
		private Image _imageShieldUpScoreBackground;
		private Image _imageShieldUp;
		private Image _imageFaceInKhanage;

		private Button _buttonPause;
		private Button _buttonHealthUp;
		private Button _buttonShieldUp;
		
		private Text _textLevel;
		private Text _textRound;
		private Text _textKO;
		private Text _textHealthUp;
		private Text _textShieldUp;
		private Text _textCombo;
		private Text _textComboScore;
		
		private Slider _sliderKhanage;

		/// <summary>
		/// Five health pips, indexed 0..4; the pip at _damageCounter - 1 is the one a hit hides or
		/// a heal shows.
		/// </summary>
		private Image[] _imagesHealthPoint = new Image[5];
		/// <summary>
		/// Six portraits, indexed 0..5; hits and heals index this array with _damageCounter itself,
		/// so one entry sits outside that range on each side: portrait 0 is never hidden by a hit,
		/// and portrait 5 is re-shown only by a revive.
		/// </summary>
		private Image[] _imagePortret = new Image[6];

		/// <summary>
		/// Scratch color reused by OnChangeGamePlayState to set the alpha of the power-up images.
		/// </summary>
		private Color _colorTransparent;

		/// <summary>
		/// Seconds the khanage slider takes to drain from maxValue to minValue in TimerKhanageNull.
		/// </summary>
		public float TotalTime = 5f;

		/// <summary>
		/// Health pips still shown, from 0 to 5; starts at 5 in Init and on revive.
		/// </summary>
		private int _damageCounter;
		/// <summary>
		/// Taps counted during the boss fight; reset to 0 when the boss state begins.
		/// </summary>
		private int _comboCounter;

		/// <summary>
		/// Seconds of khanage drain so far, advanced by Time.fixedDeltaTime per tick and reset at
		/// the start of each boss fight.
		/// </summary>
		public float ElapsedTime;
		
		/// <summary>
		/// Managers are fetched here, so they must be registered with AppJALRATRA before this page
		/// is constructed.
		/// </summary>
		public GamePage () {
			_playerManager = AppJALRATRA.Get<IPlayerManager>();
			_uiManager = AppJALRATRA.Get<IUIManager>();
			_soundManager = AppJALRATRA.Get<ISoundManager>();
			_enemyManager = AppJALRATRA.Get<IEnemyManager>();
			_stateManager = AppJALRATRA.Get<IStateManager>();
			_timerManager = AppJALRATRA.Get<ITimerManager>();
			_inputManager = AppJALRATRA.Get<IInputManager>();
		}	
		
		public void Init() {
			// Every Find below must match the prefab hierarchy exactly, names included; a missing
			// path gives null and the following GetComponent throws.
			_canvas = GameObject.Find("Canvas");
			_pagePrefab = Resources.Load("UI/MainGamePage") as GameObject;
			_page = GameObject.Instantiate(_pagePrefab);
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

			for (int i = 0; i < 5; i++) {
				// Builds paths like Image_EmptyPart3/Image_FullPart3 for n = 1..5; only the inner
				// full part is toggled, so the empty frame stays visible.
				_imagesHealthPoint[i] =  _page.transform.Find("TopLeft_Panel/Image_EmptyPart" + (i + 1).ToString() + "/Image_FullPart" + (i + 1).ToString()).GetComponent<Image>();
			}

			for (int i = 0; i < 6; i++) {
				_imagePortret[i] =  _page.transform.Find("TopLeft_Panel/Image_PlayerIcon" + (i + 1).ToString()).GetComponent<Image>();
			}

			// PlayerIcon7 is the face shown on the khanage bar; it stays hidden outside the boss
			// fight.
			_imageFaceInKhanage = _page.transform.Find("TopLeft_Panel/Image_PlayerIcon7").GetComponent<Image>();
			_imageFaceInKhanage.enabled = false;

			_imageHealthUpScoreBackground = _page.transform.Find("Buttom_Health/Image_GradientBackgroud/Image_HealthScoreBackground").GetComponent<Image>();
			_imageHealthUp = _page.transform.Find("Buttom_Health/Image_GradientBackgroud/Image_Health").GetComponent<Image>();

			_imageShieldUpScoreBackground = _page.transform.Find("Buttom_Shield/Image_GradientBackgroud/Image_ShieldScoreBackground").GetComponent<Image>();
			_imageShieldUp = _page.transform.Find("Buttom_Shield/Image_GradientBackgroud/Image_Shield").GetComponent<Image>();
			
			_buttonPause.onClick.AddListener(OnClickPause); 
			_buttonHealthUp.onClick.AddListener(OnClickAddHealth); 
			_buttonShieldUp.onClick.AddListener(OnClickAddShield); 

			_textHealthUp.text = _playerManager.GetCurrentHealthUp.ToString();
			_textShieldUp.text = _playerManager.GetCurrentShieldhUp.ToString();

			_damageCounter = 5;
			_comboCounter = 0;
			_textComboScore.text = _comboCounter.ToString();
			_textRound.text = 1.ToString();
			_textKO.text = 0.ToString();

			_sliderKhanage.minValue = 0f;
			// Placeholder maximum until OnSetKhanageMaxValue replaces it from the enemy manager.
			_sliderKhanage.maxValue = 22;
			_sliderKhanage.value = 0f;

			_textCombo.gameObject.SetActive(false);
			_textComboScore.gameObject.SetActive(false);

			// Leaves the page inactive; Hide also removes event handlers that were never added.
			Hide();
		}
		
		public void Update() {
		}
		
		public void Show() {
			_page.SetActive(true);
			// The casts require the registered managers to be these concrete classes; any other
			// implementation makes the cast return null and the next line throw.
			PlayerManager playerManager = _playerManager as PlayerManager;
			playerManager.BelvitoWasDieEvent += OnBelvitoWasDieEvent;
			playerManager.BelvitoReviveEvent += OnBelvitoReviveEvent;
			EnemyManager enemyManager = _enemyManager as EnemyManager;
			enemyManager.HitPlayerEvent += OnHitPlayerEvent;
			enemyManager.SetWaveNumberCounter += OnSetWaveNumberCounter;
			enemyManager.SetKOCounter += OnSetKOCounter;
			enemyManager.SetKhanageMaxValue += OnSetKhanageMaxValue;
			enemyManager.SetKhanageSliderValue += OnSetKhanageSliderValue;
			AnimationManager animationManager = AppJALRATRA.Get<IAnimationManager>() as AnimationManager;
			animationManager.HitPlayerEvent += OnHitPlayerEvent;
			StateManager stateManager = _stateManager as StateManager;
			stateManager.OnChangeGamePlayState += OnChangeGamePlayState;
			InputManager inputManager = _inputManager as InputManager;
			inputManager.PlayerTapEvent += OnPlayerTapEvent;
			
			// Gems earned since the last showing are reported in a popup, then cleared so the same
			// gems are not reported again.
			if (enemyManager.PlayerEarnedGems > 0) {
				AppJALRATRA.Get<IUIManager>().ShowPopup(Enumerators.UIElementEnum.POPUP_GET_GEMS);
				((AppJALRATRA.Get<IUIManager>() as UIManager).GetElement(Enumerators.UIElementEnum.POPUP_GET_GEMS) as GetGemsPopup).SetGetGemsTextField(enemyManager.PlayerEarnedGems);
				enemyManager.ClearPlayerEarnedGems();
			}
		}
		
		public void Hide() {
			PlayerManager playerManager = _playerManager as PlayerManager;
			playerManager.BelvitoWasDieEvent -= OnBelvitoWasDieEvent;
			playerManager.BelvitoReviveEvent -= OnBelvitoReviveEvent;
			EnemyManager enemyManager = _enemyManager as EnemyManager;
			enemyManager.HitPlayerEvent -= OnHitPlayerEvent;
			enemyManager.SetWaveNumberCounter -= OnSetWaveNumberCounter;
			enemyManager.SetKOCounter -= OnSetKOCounter;
			enemyManager.SetKhanageMaxValue -= OnSetKhanageMaxValue;
			enemyManager.SetKhanageSliderValue -= OnSetKhanageSliderValue;
			AnimationManager animationManager = AppJALRATRA.Get<IAnimationManager>() as AnimationManager;
			animationManager.HitPlayerEvent -= OnHitPlayerEvent;
			StateManager stateManager = _stateManager as StateManager;
			stateManager.OnChangeGamePlayState -= OnChangeGamePlayState;
			InputManager inputManager = _inputManager as InputManager;
			inputManager.PlayerTapEvent -= OnPlayerTapEvent;
			_page.SetActive(false);
		}

		/// <summary>
		/// Switches the HUD between layouts; PAUSE changes nothing here.
		/// </summary>
		private void OnChangeGamePlayState(Enumerators.GamePlayState gamePlayState) {
			switch (gamePlayState) {
				case Enumerators.GamePlayState.FIGHT_WITH_MINIONS:
					// The null checks skip the layout change when the state changes before Init
					// has cached the widgets.
					if (_imageHealthUpScoreBackground != null) {
						_imageFaceInKhanage.enabled = false;
						// Only alpha is changed, so all four power-up images take the RGB of the
						// health score background.
						_colorTransparent = _imageHealthUpScoreBackground.color;
						_colorTransparent.a = 1;
						_imageHealthUpScoreBackground.color = _colorTransparent;
						_imageHealthUp.color = _colorTransparent;
						_imageShieldUpScoreBackground.color = _colorTransparent;
						_imageShieldUp.color = _colorTransparent;
						_buttonHealthUp.interactable = true;
						_buttonShieldUp.interactable = true;
						_buttonPause.interactable = true;
						_textCombo.gameObject.SetActive(false);
						_textComboScore.gameObject.SetActive(false);
					}
				break;
				case Enumerators.GamePlayState.FIGHT_WITH_BOSS:
					if (_imageHealthUpScoreBackground != null) {
						_imageFaceInKhanage.enabled = true;
						// Combo text first shows the boss's lives as the target, in blue, until
						// the first tap overwrites it.
						_comboCounter = 0;
						_textComboScore.text = _enemyManager.GetBossLives.ToString();
						_textComboScore.color = Color.blue;
						ElapsedTime = 0f;	
						_colorTransparent = _imageHealthUpScoreBackground.color;
						_colorTransparent.a = 0.3f;
						_imageHealthUpScoreBackground.color = _colorTransparent;
						_imageHealthUp.color = _colorTransparent;
						_imageShieldUpScoreBackground.color = _colorTransparent;
						_imageShieldUp.color = _colorTransparent;
						_buttonHealthUp.interactable = false;
						_buttonShieldUp.interactable = false;
						_buttonPause.interactable = false;
						// A zero-delay timer hides the page, which also detaches every handler
						// attached in Show.
						_timerManager.AddTimer(TimerToStartBossFight, null, 0f, false);
						// The drain starts 2.22 s into the boss fight.
						_timerManager.AddTimer(TimerToKhanageNull, null, 2.22f, false);
						_textCombo.gameObject.SetActive(true);
						_textComboScore.gameObject.SetActive(true);
					}
				break;
				case Enumerators.GamePlayState.PAUSE:
				break;
			}
		}

		private void OnHitPlayerEvent() {
			// Example: with 5 pips, a hit hides pip 4 and portrait 5 and leaves 4; at 0 further
			// hits do nothing.
			if (_damageCounter > 0) {
				_imagesHealthPoint[_damageCounter - 1].gameObject.SetActive(false);
				_imagePortret[_damageCounter].gameObject.SetActive(false);
				_damageCounter--;
			}
		}

		private void OnBelvitoReviveEvent() {
			_damageCounter = 5;
			for (int i = 0; i < 5; i++) {
				_imagesHealthPoint[i].gameObject.SetActive(true);	
				_imagePortret[i].gameObject.SetActive(true);
			}
			_imagePortret[5].gameObject.SetActive(true);
		}

		private void OnBelvitoWasDieEvent() {
			_timerManager.AddTimer(TimerToAD, null, 2.458f, false);
		}
		
		private void OnClickAddHealth() {
			// Requires the player alive, a health power-up in stock and a missing pip. Example: at
			// 3 pips the counter becomes 4, showing pip 3 and portrait 4.
			if (_playerManager.GetLives > 0 && _playerManager.GetCurrentHealthUp > 0 && _damageCounter < 5) {
				_damageCounter++;
				_imagesHealthPoint[_damageCounter - 1].gameObject.SetActive(true);
				_imagePortret[_damageCounter].gameObject.SetActive(true);
				_playerManager.GetLives += 1;
				_playerManager.GetCurrentHealthUp -= 1;
				_textHealthUp.text = _playerManager.GetCurrentHealthUp.ToString();
				(_playerManager as PlayerManager).HealthPowerUp();
			}
			// The click sound plays even when the conditions fail and nothing changes.
			_soundManager.PlaySound(Enumerators.SoundCode.CLICK);
		}
		
		private void OnClickAddShield() {
			if (_playerManager.GetLives > 0 && _playerManager.GetCurrentShieldhUp > 0) {
				_playerManager.GetCurrentShieldhUp -= 1;
				_textShieldUp.text = _playerManager.GetCurrentShieldhUp.ToString();
				(_playerManager as PlayerManager).ShieldPowerUp();
			}
			_soundManager.PlaySound(Enumerators.SoundCode.CLICK);
		}
		
		private void OnClickPause() {
			_uiManager.ShowPopup(Enumerators.UIElementEnum.POPUP_PAUSE);
			_soundManager.PlaySound(Enumerators.SoundCode.CLICK);
			// Setting Time.timeScale to 0 stops time-scaled motion and Time.deltaTime-based
			// updates until something sets it back above 0.
			Time.timeScale = 0f;
		}

		private void TimerToStartBossFight(object[] param) {
			Hide();
		}

		private void OnPlayerTapEvent() {
			_comboCounter++;
			_textComboScore.text = _comboCounter.ToString();
			// Red while taps are below the boss's lives, green once they reach them. Example: with
			// 10 lives, taps 1 to 9 are red and tap 10 is green.
			_textComboScore.color = _comboCounter < _enemyManager.GetBossLives ? Color.red : Color.green;
		}

		private void TimerToKhanageNull(object[] param) {
			// The drain ticks at Time.fixedDeltaTime; unlike the other timers, the last argument
			// is true here, and the tick stops itself with StopTimer.
			_timerManager.AddTimer(TimerKhanageNull, null, Time.fixedDeltaTime, true);
		}

		private void TimerKhanageNull(object[] param) {
			ElapsedTime += Time.fixedDeltaTime;
			// Linear from maxValue down to minValue over TotalTime. Example: max 22 and TotalTime
			// 5 give 11 after 2.5 s; below 1 the value snaps to 0 and the ticks stop.
			_sliderKhanage.value = Mathf.Lerp(_sliderKhanage.maxValue, _sliderKhanage.minValue, ElapsedTime / TotalTime);
			if (_sliderKhanage.value < 1f) {
				_sliderKhanage.value = 0f;
				_timerManager.StopTimer(TimerKhanageNull);
			}
		}

		private void TimerToAD(object[] param) {
			_uiManager.ShowPopup(Enumerators.UIElementEnum.POPUP_WATCH_AD);
		}
		
		private void OnSetWaveNumberCounter() {
			// Null checks cover events raised before Init has found the text fields.
			if (_textRound != null) {
				_textRound.text = _enemyManager.CurrentWaveNumber.ToString();
			}
		}

		private void OnSetKOCounter() {
            if (_textKO != null) {
                _textKO.text = _enemyManager.KOCounter.ToString();
            }
		}

		private void OnSetKhanageMaxValue() {
			_sliderKhanage.minValue = 0f;
			// Adds a tenth as headroom above the enemy's maximum; for example, 20 gives a slider
			// maximum of 22.
			_sliderKhanage.maxValue = _enemyManager.KhanageMaxValue + _enemyManager.KhanageMaxValue / 10;
		}

		private void OnSetKhanageSliderValue(int value) {
			_sliderKhanage.value = value;
		}
	}
}
