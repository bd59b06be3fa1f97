/*
 * Pause menu with continue, main-menu, sign-in and tutorial buttons plus music and sound on/off
 * sliders. Init builds the popup under "Canvas" and wires the handlers. If a stored volume is 0,
 * it invokes the matching Button_Off click so the controls open in the off state; the slider
 * listeners are registered first, so they see those changes. The popup never sets Time.timeScale
 * to anything but 1. Continue, main menu and tutorial each restore it to 1 as the pause ends. The
 * slider mapping is the same as in OptionsPopup: exactly 1 sets volume 0, and anything else sets
 * it to 1.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

namespace JALRATRA
{
    public class PausePopup : UIElement
    {
        #region BaseFields
        private IUIManager _uiManager;
        private IStateManager _stateManager;
        private IEnemyManager _enemyManager;
        private IPlayerManager _playerManager;
        private ISoundManager _soundManager;
        private IDataManager _dataManager;
        //Canvas GameObjects
        private GameObject _canvas;
        //Popup Game Object
        private GameObject _popup;
        private GameObject _popupPrefab;
        //Buttons
        private Button _buttonContinueGame;
        private Button _buttonBackToMainMenu;
        private Button _buttonSignIn;
        private Button _buttonTutorial;
        //Sliders
        private Slider _sliderMusic;
        private Slider _sliderSound;
        #endregion
        #region Base

        /// <summary>
        /// Fetches every manager here, so all handlers work once Init has built the popup.
        /// </summary>
        public PausePopup()
        {
            _stateManager = AppJALRATRA.Get<IStateManager>();
            _uiManager = AppJALRATRA.Get<IUIManager>();
            _enemyManager = AppJALRATRA.Get<IEnemyManager>();
            _playerManager = AppJALRATRA.Get<IPlayerManager>();
            _soundManager = AppJALRATRA.Get<ISoundManager>();
            _dataManager = AppJALRATRA.Get<IDataManager>();
        }

        public void Init()
        {
            //Load from Resources
            _popupPrefab = Resources.Load("UI/PopUp/PausePopup") as GameObject;

            //Find Game Objects
            _canvas = GameObject.Find("Canvas");
            //Game Object Instance
            _popup = GameObject.Instantiate(_popupPrefab) as GameObject;
            _popup.transform.SetParent(_canvas.transform, false);

            //Find
            _buttonContinueGame = _popup.transform.Find("Button_Continue").GetComponent<Button>();
            _buttonBackToMainMenu = _popup.transform.Find("Button_MainMenu").GetComponent<Button>();
            _buttonSignIn = _popup.transform.Find("Panel_Settings/Panel_SignIn/Button_SignIn").GetComponent<Button>();
            _buttonTutorial = _popup.transform.Find("Panel_Settings/Panel_HowToPlay/Button_Tutorial").GetComponent<Button>();
            _sliderMusic = _popup.transform.Find("Panel_Settings/Panel_Music/OnOff_Slider").GetComponent<Slider>();
            _sliderSound = _popup.transform.Find("Panel_Settings/Panel_Sound/OnOff_Slider").GetComponent<Slider>();

            //Add Listeners
            _buttonContinueGame.onClick.AddListener(() => OnClickContinueGame());
            _buttonBackToMainMenu.onClick.AddListener(() => OnClickBackToMainMenu());
            _buttonSignIn.onClick.AddListener(() => OnClickSignIn());
            _buttonTutorial.onClick.AddListener(() => OnClickTutorial());

            // Registered before the stored-volume check below, so the programmatic Button_Off
            // clicks reach the sound manager through these handlers.
            _sliderMusic.onValueChanged.AddListener((float value) => OnMusicValueChange(value));
            _sliderSound.onValueChanged.AddListener((float value) => OnSoundValueChange(value));

            // is audio settings mute
            if (_dataManager.PlayerInfo.volumeMusic == 0f)
                _popup.transform.Find("Panel_Settings/Panel_Music/Button_Off").GetComponent<Button>().onClick.Invoke();
            // is sound mute
            if (_dataManager.PlayerInfo.volumeSound == 0f)
                _popup.transform.Find("Panel_Settings/Panel_Sound/Button_Off").GetComponent<Button>().onClick.Invoke();

            // The popup starts hidden until Show runs.
            this.Hide();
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
        #endregion

        #region ButtonsHandlers

        /// <summary>
        /// Hides and restores normal time. No click sound plays here, unlike the sign-in and
        /// tutorial buttons.
        /// </summary>
        private void OnClickContinueGame()
        {
            this.Hide();
            Time.timeScale = 1f;
        }


        /// <summary>
        /// The state change runs before timeScale is restored, so it executes under whatever scale
        /// was in effect. This handler does not call Hide.
        /// </summary>
        private void OnClickBackToMainMenu()
        {
            _stateManager.ChangeApplicationState(Enumerators.ApplicationState.MAIN);
            Time.timeScale = 1f;
        }

        /// <summary>
        /// Only plays the click sound. No sign-in call is made here.
        /// </summary>
        private void OnClickSignIn()
        {
            _soundManager.PlaySound(Enumerators.SoundCode.CLICK, false);
        }

        /// <summary>
        /// Plays the click first, then switches to the tutorial state and restores timeScale to 1.
        /// </summary>
        private void OnClickTutorial()
        {
            _soundManager.PlaySound(Enumerators.SoundCode.CLICK, false);
            _stateManager.ChangeApplicationState(Enumerators.ApplicationState.TUTORIAL);
            Time.timeScale = 1f;
        }


        /// <summary>
        /// Value exactly 1.0 calls VoiumAudio(0). Any other value, such as 0, calls VoiumAudio(1).
        /// </summary>
        private void OnMusicValueChange(float value)
        {
            if (value == 1.0f) _soundManager.VoiumAudio(0.0f);
            else _soundManager.VoiumAudio(1.0f);

            _soundManager.PlaySound(Enumerators.SoundCode.CLICK, false);
        }

        /// <summary>
        /// Same mapping through VolumeSounds: 1.0 sets sound volume 0, and anything else sets it to
        /// 1.
        /// </summary>
        private void OnSoundValueChange(float value)
        {
            if (value == 1.0f)
                _soundManager.VolumeSounds(0.0f);
            else
                _soundManager.VolumeSounds(1.0f);

            _soundManager.PlaySound(Enumerators.SoundCode.CLICK, false);
        }

        #endregion

    }
}
