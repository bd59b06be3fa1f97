/*
 * Settings popup with close, sign-in, leaderboard and tutorial buttons and two on/off sliders for
 * music and sound. Init builds it under "Canvas" and wires the handlers. If a stored volume is 0,
 * it then invokes the matching Button_Off click so the controls start in the off state. The slider
 * listeners are registered before that, so any resulting slider change also reaches the sound
 * manager. A slider value of exactly 1 sets the volume to 0, and any other value sets it to 1.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using GooglePlayGames;
using GooglePlayGames.BasicApi;
namespace JALRATRA
{
    public class OptionsPopup : UIElement
    {
        #region BaseFields
        private ISoundManager _soundManager;
        private IDataManager _dataManager;
        private IUIManager _uiManager;
        private IStateManager _stateManager;
        //Canvas GameObjects
        private GameObject _canvas;
        //Popup Game Object
        private GameObject _popup;
        private GameObject _popupPrefab;
        //Buttons
        private Button _buttonClose;
        private Button _buttonSignIn;
        private Button _buttonScores;
        private Button _buttonTutorial;
        //Sliders
        private Slider _musicSlider;
        private Slider _soundSlider;
        private bool _isAudioMute;
        #endregion
        #region Base

        /// <summary>
        /// _stateManager is fetched only in Init, so the tutorial handler depends on Init having
        /// run. _uiManager is assigned only here.
        /// </summary>
        public OptionsPopup()
        {
            _soundManager = AppJALRATRA.Get<ISoundManager>();
            _dataManager = AppJALRATRA.Get<IDataManager>();
            _uiManager = AppJALRATRA.Get<IUIManager>();
        }

        public void Init()
        {
            _soundManager = AppJALRATRA.Get<ISoundManager>();
            _dataManager = AppJALRATRA.Get<IDataManager>();
            _stateManager = AppJALRATRA.Get<IStateManager>();

            _popupPrefab = Resources.Load("UI/PopUp/OptionsPopup") as GameObject;
            _canvas = GameObject.Find("Canvas");
            _popup = GameObject.Instantiate(_popupPrefab) as GameObject;
            _popup.transform.SetParent(_canvas.transform, false);

            //Find
            _buttonClose = _popup.transform.Find("Button_Exit").GetComponent<Button>();
            _buttonSignIn = _popup.transform.Find("Panel_Settings/Panel_SignIn/Button_SignIn").GetComponent<Button>();
            _buttonScores = _popup.transform.Find("Panel_Settings/Panel_Compare/Button_SignIn").GetComponent<Button>();
            _buttonTutorial = _popup.transform.Find("Panel_Settings/Panel_HowToPlay/Button_Tutorial").GetComponent<Button>();
            _musicSlider = _popup.transform.Find("Panel_Settings/Panel_Music/OnOff_Slider").GetComponent<Slider>();
            _soundSlider = _popup.transform.Find("Panel_Settings/Panel_Sound/OnOff_Slider").GetComponent<Slider>();

            _buttonClose.onClick.AddListener(() => OnClickClose());
            _buttonSignIn.onClick.AddListener(() => OnClickSignIn());
            _buttonTutorial.onClick.AddListener(() => OnClickTutorial());
            // Casts to the concrete LeaderboardManager, so that type must be what is registered
            // for ILeaderboardManager.
            _buttonScores.onClick.AddListener(() => (AppJALRATRA.Get<ILeaderboardManager>() as LeaderboardManager).OnShowLeaderBoard());

            // Registered before the Button_Off invocations below, so slider changes those clicks
            // cause go through these handlers.
            _musicSlider.onValueChanged.AddListener((float value)=> OnMusicValueChange(value));
            _soundSlider.onValueChanged.AddListener((float value) => OnSoundValueChange(value));

            // is audio settings mute
            if (_dataManager.PlayerInfo.volumeMusic == 0f)
                _popup.transform.Find("Panel_Settings/Panel_Music/Button_Off").GetComponent<Button>().onClick.Invoke();
            // is sound mute
            if (_dataManager.PlayerInfo.volumeSound == 0f)
                _popup.transform.Find("Panel_Settings/Panel_Sound/Button_Off").GetComponent<Button>().onClick.Invoke();

            // The popup starts hidden until Show is called.
            this.Hide();
        }

        public void Update() { }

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
        private void OnClickClose()
        {
            this.Hide();
            _soundManager.PlaySound(Enumerators.SoundCode.CLICK, false);
        }

        /// <summary>
        /// Only plays the click sound. No sign-in call is made here.
        /// </summary>
        private void OnClickSignIn()
        {
            _soundManager.PlaySound(Enumerators.SoundCode.CLICK, false);

        }

        private void OnClickTutorial()
        {
            this.Hide();
            _soundManager.PlaySound(Enumerators.SoundCode.CLICK, false);
            _stateManager.ChangeApplicationState(Enumerators.ApplicationState.TUTORIAL);
        }


        /// <summary>
        /// Exact float comparison: value 1.0 calls VoiumAudio(0), while 0 or any intermediate value
        /// such as 0.6 calls VoiumAudio(1). The click sound plays after the volume change.
        /// </summary>
        private void OnMusicValueChange(float value)
        {
            if (value == 1.0f) _soundManager.VoiumAudio(0.0f);
            else _soundManager.VoiumAudio(1.0f);

            _soundManager.PlaySound(Enumerators.SoundCode.CLICK, false);
        }

        /// <summary>
        /// Same mapping as music, but applied through VolumeSounds: 1.0 sets the sound volume to 0,
        /// and anything else sets it to 1.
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
