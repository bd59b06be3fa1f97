/*
 * Builds the main menu page from a prefab and keeps its level, experience, gems and KO readouts in
 * step with the player manager. The constructor subscribes to four change events on the concrete
 * PlayerManager, and the finalizer removes them. Init wires six buttons. Show refreshes every
 * readout, sets the back-button and shop state, chooses between Play and Tutorial, and shows a
 * one-time intro popup. Button handlers either open a popup through the UI manager or switch the
 * application state.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRATRA
{
    public class MainPage: UIElement
    {
        readonly IPlayerManager _playerManager = null;
        readonly ISoundManager _soundManager = null;
        readonly IUIManager _uiManager = null;
		readonly IStateManager _stateManager = null;

		private GameObject _canvas = null;
        private GameObject _page = null;
        private GameObject _pagePrefab = null;
        private GameObject _gameFirstStartPopup = null;

        private Button _buttonOptions = null;
        private Button _buttonBuyGems = null;
		private Button _buttonStartGame = null; 
		private Button _buttonTutorial = null; 
        private Button _buttonMinigame = null;
		private Button _buttonShop = null;

        private Text _textLevel = null;
        private Text _textExpirience = null;
        private Text _textGemsCount = null;
        private Text _textKOCount = null;
        private Slider _sliderExpirience = null;

        /// <summary>
        /// The casts to PlayerManager require the registered player manager to be that concrete
        /// class; otherwise the as-cast yields null and adding a handler throws a
        /// NullReferenceException.
        /// </summary>
        public MainPage()
        {
            _playerManager = AppJALRATRA.Get<IPlayerManager>();
            _uiManager = AppJALRATRA.Get<IUIManager>();
            _soundManager = AppJALRATRA.Get<ISoundManager>();
			_stateManager = AppJALRATRA.Get<IStateManager>();
			(_playerManager as PlayerManager).onChangeGems += PlayerManager_onChangeGems;
            (_playerManager as PlayerManager).onChangeKO += PlayerManager_onChangeKO;
            (_playerManager as PlayerManager).onChangeExperience += PlayerManager_onChangeExperience;
            (_playerManager as PlayerManager).onChangeLevel += PlayerManager_onChangeLevel;
        }
        
        /// <summary>
        /// Removes the four handlers added in the constructor; this runs only when the garbage
        /// collector finalizes the object, not when the page is hidden.
        /// </summary>
        ~MainPage()
        {
            (_playerManager as PlayerManager).onChangeGems -= PlayerManager_onChangeGems;
            (_playerManager as PlayerManager).onChangeKO -= PlayerManager_onChangeKO;
            (_playerManager as PlayerManager).onChangeExperience -= PlayerManager_onChangeExperience;
            (_playerManager as PlayerManager).onChangeLevel -= PlayerManager_onChangeLevel;
		}
		
		public void Init()
        {
            _canvas = GameObject.Find("Canvas");
            _pagePrefab = Resources.Load("UI/MainMenuPage") as GameObject;
            _page = GameObject.Instantiate(_pagePrefab);
            _page.transform.SetParent(_canvas.transform, false);

            // Find paths are relative to the page root and must match the prefab hierarchy; a
            // missing child makes Find return null and the GetComponent call then throws.
            _buttonOptions = _page.transform.Find("TopLeft_Panel/Button_Options").GetComponent<Button>();
            _buttonBuyGems = _page.transform.Find("TopRight_Panel/Buttom_PlusGems").GetComponent<Button>();
            _buttonMinigame = _page.transform.Find("Buttom_MiniGame").GetComponent<Button>();
            _buttonStartGame = _page.transform.Find("Buttom_Play").GetComponent<Button>();
            _buttonTutorial = _page.transform.Find("Buttom_Tutorial").GetComponent<Button>();
            _buttonShop = _page.transform.Find("Buttom_Shop").GetComponent<Button>();

            _textLevel = _page.transform.Find("TopCenter_Panel/Text_LevelValue").GetComponent<Text>();
            _textExpirience = _page.transform.Find("TopCenter_Panel/Text_LevelScore").GetComponent<Text>();
            _textGemsCount = _page.transform.Find("TopRight_Panel/Text_GemsScore").GetComponent<Text>();
            _textKOCount = _page.transform.Find("TopRight_Panel/Text_GloveScore").GetComponent<Text>();
            _sliderExpirience = _page.transform.Find("TopCenter_Panel/LevelScore_Slider").GetComponent<Slider>();

            _buttonOptions.onClick.AddListener(() => { OnClickOptions(); });
            _buttonBuyGems.onClick.AddListener(() => { OnClickBuyGems(); });
            _buttonMinigame.onClick.AddListener(() => { OnClickMinigame(); });
			_buttonStartGame.onClick.AddListener(() => { OnClickPlay(); });
			_buttonTutorial.onClick.AddListener(() => { OnClickTutorial(); });
            _buttonShop.onClick.AddListener(() => { OnClickShop(); });
            Hide();
        }

        public void Update()
        {

        }

        public void Show()
        {
            _page.SetActive(true);
            (_stateManager as StateManager).backButtonState=Enumerators.BackButtonState.BACK_FROM_MAINMENU;
			SetParammetrs();
			(_stateManager as StateManager)._isLoadShop=false;
			TogglePlayTutorial();
            
			// The first-start flag is cleared before the popup is built, so the popup appears once
			// per PlayerInfo state; its Exit button only deactivates it and does not destroy it.
			if(AppJALRATRA.Get<IDataManager>().PlayerInfo.isFirstStart)
            {
                AppJALRATRA.Get<IDataManager>().PlayerInfo.isFirstStart = false;
                _gameFirstStartPopup = GameObject.Instantiate(Resources.Load("UI/PopUp/GameFirstStartPopup") as GameObject);
                _gameFirstStartPopup.transform.SetParent(_canvas.transform, false);
                _gameFirstStartPopup.transform.Find("Button_Exit").GetComponent<Button>().onClick.AddListener(() => { _gameFirstStartPopup.SetActive(false); });
            }
        }

        public void Hide()
        {
            _page.SetActive(false);
        }

        private void OnClickOptions()
        {
            _uiManager.ShowPopup(Enumerators.UIElementEnum.POPUP_OPTIONS);
            _soundManager.PlaySound(Enumerators.SoundCode.CLICK, false);
        }

        private void OnClickBuyGems()
        {
            _uiManager.ShowPopup(Enumerators.UIElementEnum.POPUP_BUY_GEMS);
            _soundManager.PlaySound(Enumerators.SoundCode.CLICK, false);
        }

        private void OnClickMinigame()
        {
            _stateManager.ChangeApplicationState(Enumerators.ApplicationState.MINIGAME);
        }

        private void OnClickPlay()
        {
            Hide();
            _stateManager.ChangeApplicationState(Enumerators.ApplicationState.LOADOUT_MENU);
        }

		private void OnClickTutorial()
        {
			Hide();
			_stateManager.ChangeApplicationState(Enumerators.ApplicationState.TUTORIAL);
		}
		
		private void OnClickShop()
        {
            _soundManager.PlaySound(Enumerators.SoundCode.CLICK, false);
			(_stateManager as StateManager)._isLoadShop=true;
			_playerManager.GetPanelNumber=0;
			_playerManager.GetShopElement=Enumerators.UIElementEnum.POPUP_SHOP_BELTS;
			_stateManager.ChangeApplicationState(Enumerators.ApplicationState.LOADOUT_MENU);
        }

        /// <summary>
        /// Each change handler checks its UI field for null, because the constructor subscribes the
        /// handlers before Init has found the UI objects.
        /// </summary>
        private void PlayerManager_onChangeGems()
        {
            if (_textGemsCount != null)
                _textGemsCount.text = GetTextGems();
        }

        private void PlayerManager_onChangeKO()
        {
            if (_textKOCount != null)
                _textKOCount.text = GetTextKo();
        }

        private void PlayerManager_onChangeExperience()
        {
            // Only the slider value and the text follow experience changes here; SetParammetrs
            // sets the slider range from GetXPToNextLevel.
            if (_sliderExpirience != null)
            {
                _sliderExpirience.value = _playerManager.GetExperience;
                _textExpirience.text = _playerManager.GetExperience + "/" + _playerManager.GetXPToNextLevel;
            }
        }

        private void PlayerManager_onChangeLevel()
        {
            if (_textLevel != null)
                _textLevel.text = _playerManager.GetLevel.ToString();
        }

		private void SetParammetrs()
        {
            // CheckLevelUp runs first so every value read below comes after it. Example:
            // experience 350 with 500 needed shows "350/500" and a slider at 70% of its 0 to 500
            // range.
            _playerManager.CheckLevelUp();
            _textLevel.text = _playerManager.GetLevel.ToString();
            _textExpirience.text = _playerManager.GetExperience + "/" + _playerManager.GetXPToNextLevel;
            _sliderExpirience.minValue = 0;
            _sliderExpirience.maxValue = _playerManager.GetXPToNextLevel;
            _sliderExpirience.value = _playerManager.GetExperience;
            _textGemsCount.text = GetTextGems();
            _textKOCount.text = GetTextKo();
        }

        private string GetTextGems()
        {
            // The n0 format adds group separators and no decimals in the current culture, so 12345
            // becomes "12,345" in an English culture.
            var str = string.Format("{0:n0}", _playerManager.GetGems);
            if (str == string.Empty)
                str = "0";
            return str;
        }

        private string GetTextKo()
        {
            // Uses the same formatting as gems with a "KO: " prefix, so 1500 shows as "KO: 1,500".
            var t = string.Format("{0:n0}", _playerManager.GetKo);
            if (string.IsNullOrEmpty(t))
                t = "0";
            return "KO: " + t;
        }

		private void TogglePlayTutorial()
        {
			// Exactly one of Play and Tutorial is shown: Tutorial until the tutorial is completed,
			// and Play after that.
			if (_playerManager.IsTutorialCompleted)
            {
				_buttonStartGame.gameObject.SetActive(true);
				_buttonTutorial.gameObject.SetActive(false);
			}else {
				_buttonStartGame.gameObject.SetActive(false);
				_buttonTutorial.gameObject.SetActive(true);
			}
		}
    }
}
