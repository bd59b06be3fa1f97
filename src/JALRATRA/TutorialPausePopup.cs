/*
 * Pause popup for the tutorial. Init builds it from a prefab under the Canvas, wires the continue
 * and main-menu buttons and the music and sound switches, and leaves it hidden. Continuing hides
 * the popup, restores the time scale and resumes the tutorial manager. Returning to the main menu
 * changes the application state and also restores the time scale, undoing the freeze set when
 * TutorialPage's pause button opened the popup.
 */
namespace JALRATRA
{
	using UnityEngine;
	using UnityEngine.UI;

	public class TutorialPausePopup : UIElement
	{
		private IUIManager			_uiManager;
		private IStateManager		_stateManager;
		private IEnemyManager		_enemyManager;
		private IPlayerManager		_playerManager;
		private ISoundManager		_soundManager;
		private IDataManager		_dataManager;
		private TutorialManager		_tutorialManager;

		private GameObject		_canvas;
		private GameObject		_popup;
		private GameObject		_popupPrefab;
		private Button			_buttonContinueGame;
		private Button			_buttonBackToMainMenu;
		private Slider			_sliderMusic;
		private Slider			_sliderSound;

		public TutorialPausePopup()
		{
			_stateManager = AppJALRATRA.Get<IStateManager>();
			_uiManager = AppJALRATRA.Get<IUIManager>();
			_enemyManager = AppJALRATRA.Get<IEnemyManager>();
			_playerManager = AppJALRATRA.Get<IPlayerManager>();
			_soundManager = AppJALRATRA.Get<ISoundManager>();
			_dataManager = AppJALRATRA.Get<IDataManager>();
			_tutorialManager = AppJALRATRA.Get<ITutorialManager>() as TutorialManager;
		}

		public void Init()
		{
			_popupPrefab = Resources.Load("UI/PopUp/TutorialPausePopup") as GameObject;
			_canvas = GameObject.Find("Canvas");
			_popup = Object.Instantiate(_popupPrefab);
			_popup.transform.SetParent(_canvas.transform, false);

			_buttonContinueGame = _popup.transform.Find("Button_Continue").GetComponent<Button>();
			_buttonBackToMainMenu = _popup.transform.Find("Button_MainMenu").GetComponent<Button>();
			_sliderMusic = _popup.transform.Find("Panel_Settings/Panel_Music/OnOff_Slider").GetComponent<Slider>();
			_sliderSound = _popup.transform.Find("Panel_Settings/Panel_Sound/OnOff_Slider").GetComponent<Slider>();

			_buttonContinueGame.onClick.AddListener(OnClickContinueGame);
			_buttonBackToMainMenu.onClick.AddListener(OnClickBackToMainMenu);

			// The slider values act as switches: 1 mutes the channel, and any other value sets it
			// to full volume.
			_sliderMusic.onValueChanged.AddListener((float value) => { OnMusicValueChange(value); });
			_sliderSound.onValueChanged.AddListener((float value) => { OnSoundValueChange(value); });

			// When the stored volume is 0, the matching Off button's click listeners are run once
			// during Init.
			if (_dataManager.PlayerInfo.volumeMusic == 0)
			{
				_popup.transform.Find("Panel_Settings/Panel_Music/Button_Off").GetComponent<Button>().onClick.Invoke();
			}

			if (_dataManager.PlayerInfo.volumeSound == 0)
			{
				_popup.transform.Find("Panel_Settings/Panel_Sound/Button_Off").GetComponent<Button>().onClick.Invoke();
			}

			Hide();
		}

		public void Update()
		{
		}

		public void Show()
		{
			_popup.SetActive(true);
		}

		public void Hide()
		{
			_popup.SetActive(false);
		}

		private void OnClickContinueGame()
		{
			Hide();
			// Time resumes after the popup hides, and only then does the tutorial manager resume.
			Time.timeScale = 1.0f;
			_tutorialManager.OnResumeClicked();
		}

		private void OnClickBackToMainMenu()
		{
			// Time.timeScale is global, so it must be restored here too, or the next state would
			// start frozen at 0.
			_stateManager.ChangeApplicationState(Enumerators.ApplicationState.MAIN);
			Time.timeScale = 1.0f;
		}

		private void OnClickSignIn()
		{
			_soundManager.PlaySound(Enumerators.SoundCode.CLICK, false);
		}

		private void OnClickTutorial()
		{
			_soundManager.PlaySound(Enumerators.SoundCode.CLICK, false);
		}

		private void OnMusicValueChange(float value)
		{
			// The click sound plays after the volume change, so it uses the new setting.
			if (value == 1)
			{
				_soundManager.VoiumAudio(0.0f);
			}
			else
			{
				_soundManager.VoiumAudio(1.0f);
			}
			_soundManager.PlaySound(Enumerators.SoundCode.CLICK, false);
		}

		private void OnSoundValueChange(float value)
		{
			if (value == 1)
			{
				_soundManager.VolumeSounds(0.0f);
			}
			else
			{
				_soundManager.VolumeSounds(1.0f);
			}
			_soundManager.PlaySound(Enumerators.SoundCode.CLICK, false);
		}
	}
}
