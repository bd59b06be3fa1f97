/*
 * Builds the end-of-match popup and, on Show, settles the match: it adds experience, checks for a
 * level-up, updates the best KO and best time records, draws belt progress for the player's level,
 * fills the stat labels, credits gems and KOs, and saves player data. Show changes player data, so
 * each call counts the match again. Record badges blink through TimerBlinked, which toggles the
 * GameObject passed in its parameter array, and TimerToHideBelt swaps the progress bar for a
 * gained-belt badge. Both buttons stop these timers before changing the application state.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRATRA
{
	public class GameOverPopup : UIElement 
	{
		private IStateManager _stateManager;
		private ISoundManager _soundManager;
		private IPlayerManager _playerManager;
		private IEnemyManager _enemyManager;
		private IAnimationManager _animationManager;
		private ITimerManager _timerManager;

		private GameObject _canvas;
		private GameObject _popup;
		private GameObject _popupPrefab;
		/// <summary>
		/// Badges for a new level, best KO and best time; Init and every Show hide them, and Show
		/// turns one on only when its record is beaten.
		/// </summary>
		private GameObject _newLevel;
		private GameObject _newBestKO;
		private GameObject _newBestTime;

		private Button _buttonBackToMainMenu;
		private Button _buttonFightAgain;

		private Text _textLevel;
		private Text _textExpirience;
		private Text _textKO;
		private Text _textTime;
		private Text _textBeltProgress;
		private Text _textBossKO;
		private Text _textGained;
		private Text _textFinalScore;

		private Image _imageBeltProgress;
		private Image _imageGainedNewBelt;
		private Image _imageGainedAllBelts;

		private Slider _sliderExpirience;

		public GameOverPopup()
		{
			_stateManager = AppJALRATRA.Get<IStateManager>();
			_soundManager = AppJALRATRA.Get<ISoundManager>();
			_playerManager = AppJALRATRA.Get<IPlayerManager>();
			_enemyManager = AppJALRATRA.Get<IEnemyManager>();
	 		_animationManager = AppJALRATRA.Get<IAnimationManager>();
			_timerManager = AppJALRATRA.Get<ITimerManager>();
		}

		/// <summary>
		/// Find paths must match the GameOverPopup prefab; a missing child makes GetComponent
		/// throw. The popup ends hidden.
		/// </summary>
		public void Init()
		{
			_canvas = GameObject.Find("Canvas");
			_popupPrefab = Resources.Load("UI/PopUp/GameOverPopup") as GameObject;
			_popup = Object.Instantiate (_popupPrefab);
			_popup.transform.SetParent(_canvas.transform, false);

			_buttonBackToMainMenu = _popup.transform.Find("Button_MainMenu").GetComponent<Button>();
			_buttonFightAgain = _popup.transform.Find("Button_FightAgain").GetComponent<Button>();

			_textLevel = _popup.transform.Find("Text_LevelNumber").GetComponent<Text>();
			_textExpirience = _popup.transform.Find("Text_LevelScore").GetComponent<Text>();
			_textKO = _popup.transform.Find("Text_KoSScore").GetComponent<Text>();
			_textTime = _popup.transform.Find("Text_TimeScore").GetComponent<Text>();
			_textBossKO = _popup.transform.Find("Text_BossKoSValue").GetComponent<Text>();
			_textGained = _popup.transform.Find("Text_GainedScore").GetComponent<Text>();
			_textFinalScore = _popup.transform.Find("Image_KoSFinalPanel/Text_KoSFinalScore").GetComponent<Text>();

			_imageBeltProgress = _popup.transform.Find("Image_BeltProgress").GetComponent<Image>();
			_textBeltProgress = _popup.transform.Find("Image_BeltProgress/Text_BeltProgress").GetComponent<Text>();
			_imageGainedNewBelt = _popup.transform.Find("Image_YouGainedNewBelt").GetComponent<Image>();
			_imageGainedAllBelts = _popup.transform.Find("Image_YouGainedAllBelts").GetComponent<Image>();

			_sliderExpirience = _popup.transform.Find("Level_Slider").GetComponent<Slider>();

			_newLevel = _popup.transform.Find("Image_NewLevel").gameObject;
			_newBestKO = _popup.transform.Find("Image_NewBestKO").gameObject;
			_newBestTime = _popup.transform.Find("Image_NewBestTime").gameObject;

			_buttonBackToMainMenu.onClick.AddListener(OnClickBackToMainMenu);
			_buttonFightAgain.onClick.AddListener(OnClickFightAgain);
			_newLevel.SetActive(false);
			_newBestKO.SetActive(false);
			_newBestTime.SetActive(false);
			Hide ();
		}
		public void Update()
		{
		}
		public void Show()
		{
			_popup.SetActive(true);
			_newLevel.SetActive(false);
			_newBestKO.SetActive(false);
			_newBestTime.SetActive(false);
			
			// The level is read before experience is added so that the comparison after
			// CheckLevelUp can detect a level-up.
			int prevLevel = _playerManager.GetLevel;
			
			// Experience gained is the product of GetLevelXP and GetBeltMultyple.
			_playerManager.ChangeExperience(_playerManager.GetLevelXP * _playerManager.GetBeltMultyple);
			_playerManager.CheckLevelUp();
			

			_textLevel.text = "LEVEL "+_playerManager.GetLevel;
			_textExpirience.text = _playerManager.GetExperience+"/"+_playerManager.GetXPToNextLevel;

			if (_playerManager.GetLevel > prevLevel) {
				_newLevel.SetActive (true);
				// TimerBlinked reads its target from param[0], so the badge is passed in a
				// one-element array.
				object[] param = new object[1]{_newLevel};
				_timerManager.AddTimer (TimerBlinked, param, 0.5f, true);
			}

			_sliderExpirience.minValue = 0.0f;
			_sliderExpirience.maxValue = _playerManager.GetXPToNextLevel;
			_sliderExpirience.value = _playerManager.GetExperience;

			// A strict comparison means tying the best KO count does not count as a new record.
			if (_enemyManager.KOCounter > _playerManager.GetBestGameKO)
			{
				_playerManager.GetBestGameKO = _enemyManager.KOCounter;
				_newBestKO.SetActive (true);
				object[] param = new object[1]{_newBestKO};
				_timerManager.AddTimer (TimerBlinked, param, 0.5f, true);
				(AppJALRATRA.Get<ILeaderboardManager>() as LeaderboardManager).ShowLeaderBoardIfAuthenticated("YOUR_LEADERBOARD_ID");
			}

			// Match time is Time.timeSinceLevelLoad, the seconds since the current scene loaded;
			// it must exceed the stored best to count as a record.
			if (Time.timeSinceLevelLoad > _playerManager.GetBestGameTime) 
			{
				_playerManager.GetBestGameTime = Time.timeSinceLevelLoad;
				_newBestTime.SetActive (true);
				object[] param = new object[1]{_newBestTime};
				_timerManager.AddTimer (TimerBlinked, param, 0.5f, true);
			}

			// Read after CheckLevelUp, so the belt bar reflects the level the player has just
			// reached.
			int currentLevel = _playerManager.GetLevel;
			float currentExp = _playerManager.GetExperience;
			_imageGainedNewBelt.gameObject.SetActive (false);
			_imageGainedAllBelts.gameObject.SetActive (false);
			_imageBeltProgress.gameObject.SetActive (true);
			_textBeltProgress.gameObject.SetActive (true);

			// Each level band has a total range, and each level in the band adds a fixed offset to
			// its current experience, so the bar shows progress through the whole band. Fill is a
			// 0–1 fraction, and the percent text truncates it with an int cast.
			float currentProgressRange;

			// The first band spans 500; only level 1 updates the bar, so a level of 0 or below
			// leaves the fill and text as they were.
			if (currentLevel <= 1) 
			{
				currentProgressRange = 500;
				switch (currentLevel) {
				case 1 : 
					_imageBeltProgress.fillAmount = currentExp / currentProgressRange;
					_textBeltProgress.text = (int)((currentExp / currentProgressRange)*100) + "%";
					break;
				}
			} 
			else if (currentLevel > 1 && currentLevel <= 10) 
			{
				// Example: level 3 with 2000 experience gives (2000 + 1500) / 23000 ≈ 0.152, so
				// the fill is 0.152 and the text reads "15%".
				currentProgressRange = 23000;
				switch (currentLevel) {
					case 2 : 
						currentExp += 500;
						_imageBeltProgress.fillAmount = currentExp / currentProgressRange;
						_textBeltProgress.text = (int)((currentExp / currentProgressRange)*100) + "%";
						break;
					case 3 : 
						currentExp += 1500;
						_imageBeltProgress.fillAmount = currentExp / currentProgressRange;
						_textBeltProgress.text = (int)((currentExp / currentProgressRange)*100) + "%";
						break;
					case 4 : 
						currentExp += 3500;
						_imageBeltProgress.fillAmount = currentExp / currentProgressRange;
						_textBeltProgress.text = (int)((currentExp / currentProgressRange)*100) + "%";
						break;
					// The last level of the band shows a full bar and starts TimerToHideBelt with
					// 2.0, which replaces the bar with the new-belt badge; levels 10, 15, 20 and
					// 25 do the same.
					case 5 : 
						_imageBeltProgress.fillAmount = 1;
						_textBeltProgress.text = "100%";
						_timerManager.AddTimer(TimerToHideBelt, null, 2.0f, false);
						break;
					// Level 6 adds no offset, like the first level of each later band (11, 16 and
					// 21).
					case 6 : 
						_imageBeltProgress.fillAmount = currentExp / currentProgressRange;
						_textBeltProgress.text = (int)((currentExp / currentProgressRange)*100) + "%";
						break;
					case 7 : 
						currentExp += 4000;
						_imageBeltProgress.fillAmount = currentExp / currentProgressRange;
						_textBeltProgress.text = (int)((currentExp / currentProgressRange)*100) + "%";
						break;
					case 8 : 
						currentExp += 8000;
						_imageBeltProgress.fillAmount = currentExp / currentProgressRange;
						_textBeltProgress.text = (int)((currentExp / currentProgressRange)*100) + "%";
						break;
					case 9 : 
						currentExp += 12000;
						_imageBeltProgress.fillAmount = currentExp / currentProgressRange;
						_textBeltProgress.text = (int)((currentExp / currentProgressRange)*100) + "%";
						break;
					case 10 : 
						_imageBeltProgress.fillAmount = 1;
						_textBeltProgress.text = "100%";
						_timerManager.AddTimer(TimerToHideBelt, null, 2.0f, false);
						break;
				}				
			}
			else if (currentLevel > 10 && currentLevel <= 15) 
			{
				// In this band the offsets rise in steps of 9000, a quarter of the 36000 range:
				// level 14 with 3000 experience gives 30000 / 36000 ≈ 0.83, or "83%".
				currentProgressRange = 36000;
				switch (currentLevel) {
					case 11 : 
						_imageBeltProgress.fillAmount = currentExp / currentProgressRange;
						_textBeltProgress.text = (int)((currentExp / currentProgressRange)*100) + "%";
						break;
					case 12 : 
						currentExp += 9000;
						_imageBeltProgress.fillAmount = currentExp / currentProgressRange;
						_textBeltProgress.text = (int)((currentExp / currentProgressRange)*100) + "%";
						break;
					case 13 : 
						currentExp += 18000;
						_imageBeltProgress.fillAmount = currentExp / currentProgressRange;
						_textBeltProgress.text = (int)((currentExp / currentProgressRange)*100) + "%";
						break;
					case 14 : 
						currentExp += 27000;
						_imageBeltProgress.fillAmount = currentExp / currentProgressRange;
						_textBeltProgress.text = (int)((currentExp / currentProgressRange)*100) + "%";
						break;
					case 15 : 
						_imageBeltProgress.fillAmount = 1;
						_textBeltProgress.text = "100%";
						_timerManager.AddTimer(TimerToHideBelt, null, 2.0f, false);
						break;
				}
			}
			else if (currentLevel > 15 && currentLevel <= 20) 
			{
				// Offsets rise in steps of 12000, a quarter of 48000.
				currentProgressRange = 48000;
				switch (currentLevel) {
					case 16 : 
						_imageBeltProgress.fillAmount = currentExp / currentProgressRange;
						_textBeltProgress.text = (int)((currentExp / currentProgressRange)*100) + "%";
						break;
					case 17 : 
						currentExp += 12000;
						_imageBeltProgress.fillAmount = currentExp / currentProgressRange;
						_textBeltProgress.text = (int)((currentExp / currentProgressRange)*100) + "%";
						break;
					case 18 : 
						currentExp += 24000;
						_imageBeltProgress.fillAmount = currentExp / currentProgressRange;
						_textBeltProgress.text = (int)((currentExp / currentProgressRange)*100) + "%";
						break;
					case 19 : 
						currentExp += 36000;
						_imageBeltProgress.fillAmount = currentExp / currentProgressRange;
						_textBeltProgress.text = (int)((currentExp / currentProgressRange)*100) + "%";
						break;
					case 20 : 
						_imageBeltProgress.fillAmount = 1;
						_textBeltProgress.text = "100%";
						_timerManager.AddTimer(TimerToHideBelt, null, 2.0f, false);
						break;
				}
			} 
			else if (currentLevel > 20 && currentLevel <= 25) 
			{
				// Offsets rise in steps of 15000, a quarter of 60000.
				currentProgressRange = 60000;
				switch (currentLevel) {
					case 21 : 
						_imageBeltProgress.fillAmount = currentExp / currentProgressRange;
						_textBeltProgress.text = (int)((currentExp / currentProgressRange)*100) + "%";
						break;
					case 22 : 
						currentExp += 15000;
						_imageBeltProgress.fillAmount = currentExp / currentProgressRange;
						_textBeltProgress.text = (int)((currentExp / currentProgressRange)*100) + "%";
						break;
					case 23 : 
						currentExp += 30000;
						_imageBeltProgress.fillAmount = currentExp / currentProgressRange;
						_textBeltProgress.text = (int)((currentExp / currentProgressRange)*100) + "%";
						break;
					case 24 : 
						currentExp += 45000;
						_imageBeltProgress.fillAmount = currentExp / currentProgressRange;
						_textBeltProgress.text = (int)((currentExp / currentProgressRange)*100) + "%";
						break;
					case 25 : 
						_imageBeltProgress.fillAmount = 1;
						_textBeltProgress.text = "100%";
						_timerManager.AddTimer(TimerToHideBelt, null, 2.0f, false);
						break;
				}
			} 
			else if (currentLevel > 25) 
			{
				// Above level 25 the bar is not computed; TimerToHideBelt is started with 0 and,
				// because the level is over 25, it blinks the all-belts badge.
				_timerManager.AddTimer(TimerToHideBelt, null, 0, false);
			}

			_textKO.text = _enemyManager.KOCounter.ToString();
			_textBossKO.text = _enemyManager.BossKOCounter.ToString();
			// Seconds become minutes and zero-padded seconds: 125 seconds reads "2:05".
			_textTime.text = string.Format("{0}:{1:00}", (int)Time.timeSinceLevelLoad / 60, (int)Time.timeSinceLevelLoad % 60);
			_textGained.text = _enemyManager.GainedGems.ToString();
			// Example: 10 KOs, 2 boss KOs and a multiplier of 3 give (10 + 2) × 3 = 36.
			_textFinalScore.text = ((_enemyManager.KOCounter+_enemyManager.BossKOCounter) * _playerManager.GetBeltMultyple).ToString();
			

			_playerManager.ChangeGems(_enemyManager.GainedGems);
			// Here only boss KOs are multiplied, so the same example credits 10 + 2 × 3 = 16 KOs
			// while the label shows 36.
			_playerManager.ChangeKO(_enemyManager.KOCounter+(_enemyManager.BossKOCounter * _playerManager.GetBeltMultyple));
			(_playerManager as PlayerManager).OnGameOver ();

			// Saving runs after every player change above, so the gems, KOs, records and
			// experience are written together.
			AppJALRATRA.Get<IDataManager>().SavePlayerData();
		}
		/// <summary>
		/// Only the blink timer is stopped here; TimerToHideBelt is stopped by the two button
		/// handlers.
		/// </summary>
		public void Hide()
		{
			AppJALRATRA.Get<ITimerManager>().StopTimer(TimerBlinked);
			_popup.SetActive(false);
		}

		/// <summary>
		/// This handler does not call Hide; the popup stays active while the state changes to MAIN.
		/// </summary>
		private void OnClickBackToMainMenu()
		{
			_timerManager.StopTimer (TimerToHideBelt);
			_timerManager.StopTimer(TimerBlinked);
			_soundManager.PlaySound(Enumerators.SoundCode.CLICK, false);
			_stateManager.ChangeApplicationState(Enumerators.ApplicationState.MAIN);
		}

		/// <summary>
		/// Both timers are stopped and the popup is hidden before the GAME state starts, so no
		/// callback touches badges from this match.
		/// </summary>
		private void OnClickFightAgain()
		{
			_timerManager.StopTimer (TimerToHideBelt);
			_timerManager.StopTimer(TimerBlinked);
			_soundManager.PlaySound(Enumerators.SoundCode.CLICK, false);
			Hide();
			_stateManager.ChangeApplicationState(Enumerators.ApplicationState.GAME);
		}

		/// <summary>
		/// Each call flips the target's active state using activeInHierarchy; a null or
		/// non-GameObject param[0] is ignored.
		/// </summary>
		private void TimerBlinked(object[] param)
		{
			if(param[0] != null)
			{
				var blinkingObject = param[0] as GameObject;
				if(blinkingObject != null)
				{
					blinkingObject.SetActive(!blinkingObject.activeInHierarchy);
				}
			}
		}

		/// <summary>
		/// Hides the bar and its percent text, then blinks the new-belt badge at level 25 or below
		/// and the all-belts badge above it, with 1 as the timer value.
		/// </summary>
		private void TimerToHideBelt(object[] param)
		{
			_imageBeltProgress.gameObject.SetActive (false);
			_textBeltProgress.gameObject.SetActive (false);
			object[] blinkParams = new object[1];

			if(_playerManager.GetLevel <= 25)
			{
				blinkParams[0] = _imageGainedNewBelt.gameObject;
				_timerManager.AddTimer(TimerBlinked, blinkParams, 1f, true);	
			}
			else 
			{
				blinkParams[0] = _imageGainedAllBelts.gameObject;
				_timerManager.AddTimer(TimerBlinked, blinkParams, 1f, true);
			}
		}
	}
}
