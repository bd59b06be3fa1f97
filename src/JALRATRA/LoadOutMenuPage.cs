/*
 * Runs the loadout menu's top bar: level, experience slider, gems and KO count, plus a back button
 * and a buy-gems button. The constructor subscribes to player-manager change events for the page's
 * lifetime, and the finalizer unsubscribes them. Each handler refreshes one widget and null-checks
 * it, because events can arrive before Init has found the widgets. Show refreshes every value,
 * then opens either the shop or the clothes popup depending on the state manager's _isLoadShop
 * flag. The back button's effect depends on the state manager's backButtonState.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRATRA
{
    public class LoadOutMenuPage : UIElement
    {
        private IUIManager _uiManager;
        private ISoundManager _soundManager;
        private IStateManager _stateManager;
        private IPlayerManager _playerManager;

        private GameObject _canvas;
        private GameObject _page;
        private GameObject _pagePrefab;
        private Button _buttonBack;
        private Button _buttonBuyGems;
        private Text _textLevel;
        private Text _textExpirience;
        private Text _textGemsCount;
        private Text _textKOCount;
        private Slider _sliderExpirience;

        public LoadOutMenuPage()
        {
            _uiManager = AppJALRATRA.Get<IUIManager>();
            _soundManager = AppJALRATRA.Get<ISoundManager>();
            _stateManager = AppJALRATRA.Get<IStateManager>();
            _playerManager = AppJALRATRA.Get<IPlayerManager>();
            // Requires the registered player manager to be the concrete PlayerManager; otherwise
            // the cast gives null and subscribing throws.
            var playerManager = _playerManager as PlayerManager;
            playerManager.onChangeGems += PlayerManager_onChangeGems;
            playerManager.onChangeKO += PlayerManager_onChangeKO;
            playerManager.onChangeExperience += PlayerManager_onChangeExperience;
            playerManager.onChangeLevel += PlayerManager_onChangeLevel;
        }

        ~LoadOutMenuPage()
        {
            var playerManager = _playerManager as PlayerManager;
            playerManager.onChangeGems -= PlayerManager_onChangeGems;
            playerManager.onChangeKO -= PlayerManager_onChangeKO;
            playerManager.onChangeExperience -= PlayerManager_onChangeExperience;
            playerManager.onChangeLevel -= PlayerManager_onChangeLevel;
        }

        public void Init()
        {
            _canvas = GameObject.Find("Canvas");
            _pagePrefab = Resources.Load("UI/LoadOutMenuPage") as GameObject;
            _page = GameObject.Instantiate(_pagePrefab);
            _page.transform.SetParent(_canvas.transform, false);

            _buttonBack = _page.transform.Find("TopLeft_Panel/Button_Back").GetComponent<Button>();
            _buttonBuyGems = _page.transform.Find("TopRight_Panel/Buttom_PlusGems").GetComponent<Button>();
            _textLevel = _page.transform.Find("TopCenter_Panel/Text_LevelValue").GetComponent<Text>();
            _textExpirience = _page.transform.Find("TopCenter_Panel/Text_LevelScore").GetComponent<Text>();
            _textGemsCount = _page.transform.Find("TopRight_Panel/Text_GemsScore").GetComponent<Text>();
            _textKOCount = _page.transform.Find("TopRight_Panel/Text_GloveScore").GetComponent<Text>();
            _sliderExpirience = _page.transform.Find("TopCenter_Panel/LevelScore_Slider").GetComponent<Slider>();

            _buttonBack.onClick.AddListener(delegate { OnClickBack();});
            _buttonBuyGems.onClick.AddListener(delegate { OnClickBuyGems();});

            Hide();
        }

        public void Update()
        {
        }

        public void Show()
        {
            _page.SetActive(true);
            SetParammetrs();
            // Which popup opens depends on the shop flag: when set, the page opens straight into
            // the shop, and back from the shop state returns to the main screen.
            if ((_stateManager as StateManager)._isLoadShop)
            {
                _uiManager.ShowPopup(Enumerators.UIElementEnum.POPUP_SHOP);
            }
            else
            {
                _uiManager.ShowPopup(Enumerators.UIElementEnum.POPUP_LOADOUT_CLOTHES);
            }
        }

        public void Hide()
        {
            _page.SetActive(false);
        }

        private void OnClickBack()
        {
            // Each back state returns one level up: clothes go to the main screen, the powerup
            // popup goes back to clothes, and the shop goes back to clothes, or to the main screen
            // when the page was opened as the shop.
            switch ((_stateManager as StateManager).backButtonState)
            {
                case Enumerators.BackButtonState.MENU: //Clothes
                    _stateManager.ChangeApplicationState(Enumerators.ApplicationState.MAIN);
                    break;
                case Enumerators.BackButtonState.LOAD_OUT: //Powerup       
                    _uiManager.HidePopup(Enumerators.UIElementEnum.POPUP_LOADOUT_POWERUP);
                    _uiManager.ShowPopup(Enumerators.UIElementEnum.POPUP_LOADOUT_CLOTHES);
                    break;
                case Enumerators.BackButtonState.POPUP: //Shop
                    if (!(_stateManager as StateManager)._isLoadShop)
                    {
                        _uiManager.HidePopup(Enumerators.UIElementEnum.POPUP_SHOP);
                        _uiManager.HidePopup(Enumerators.UIElementEnum.POPUP_SHOP_ITEMS);
                        _uiManager.HidePopup(Enumerators.UIElementEnum.POPUP_SHOP_BELTS);
                        _uiManager.HidePopup(Enumerators.UIElementEnum.POPUP_SHOP_ASSETS);
                        _uiManager.ShowPopup(Enumerators.UIElementEnum.POPUP_LOADOUT_CLOTHES);
                        // Reassigns the texture at index GetCurrentTexture to the player mesh's
                        // material, so the model shows the current texture after leaving the shop;
                        // the path must match the model hierarchy exactly.
                        _playerManager.GetPlayerGameobject.transform.Find(
                            "BelvitoNew_LowRes:Belvito_Rig_TopNode_g/BelvitoNew_LowRes:Belvito/BelvitoNew_LowRes:ZBrushPolyMesh3D").GetComponent<SkinnedMeshRenderer>().material.mainTexture = _playerManager.GetPlayerTextures[_playerManager.GetCurrentTexture];
                    }
                    else
                    {
                        _stateManager.ChangeApplicationState(Enumerators.ApplicationState.MAIN);
                    }
                    break;
				default:
					break;
            }
        }

        private void OnClickBuyGems()
        {
            _uiManager.ShowPopup(Enumerators.UIElementEnum.POPUP_BUY_GEMS);
            _soundManager.PlaySound(Enumerators.SoundCode.CLICK);
        }

        private string GetTextGems()
        {
            // The n0 format groups digits and drops decimals, using the current culture; for
            // example, 12345 becomes 12,345 under en-US.
            var res = string.Format("{0:n0}", _playerManager.GetGems);
            if (res == string.Empty)
                res = "0";
            return res;
        }

        private string GetTextKo()
        {
            var res = string.Format("{0:n0}", _playerManager.GetKo);
            if (string.IsNullOrEmpty(res))
            {
                res = "0";
            }
            // The count is prefixed with "KO: ", e.g. KO: 1,200.
            return "KO: " + res;
        }

        private void SetParammetrs()
        {
            // Level-up is checked first, so the level, the experience text and the slider range
            // all reflect any level gained before display.
            _playerManager.CheckLevelUp();
            _textLevel.text = _playerManager.GetLevel.ToString();
            // Shown as current over required, e.g. 150/400, matching the slider range set next.
            _textExpirience.text = _playerManager.GetExperience + "/" + _playerManager.GetXPToNextLevel;
            _sliderExpirience.minValue = 0;
            _sliderExpirience.maxValue = _playerManager.GetXPToNextLevel;
            _sliderExpirience.value = _playerManager.GetExperience;
            _textGemsCount.text = GetTextGems();
            _textKOCount.text = GetTextKo();
        }

        private void PlayerManager_onChangeGems() { if (_textGemsCount != null) _textGemsCount.text = GetTextGems(); }

        private void PlayerManager_onChangeKO() { if (_textKOCount != null) _textKOCount.text = GetTextKo(); }

        private void PlayerManager_onChangeExperience() { if (_sliderExpirience != null) { _sliderExpirience.value = _playerManager.GetExperience; _textExpirience.text = _playerManager.GetExperience + "/" + _playerManager.GetXPToNextLevel; } }

        private void PlayerManager_onChangeLevel() { if (_textLevel != null) _textLevel.text = _playerManager.GetLevel.ToString(); }
    }

}
