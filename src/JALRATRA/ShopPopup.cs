/*
 * Shop screen with three tabs for items, belts and assets, each one a Toggle whose change shows or
 * hides the matching popup through the UI manager. Init builds the bottom panel under the scene's
 * Canvas and wires up the toggles. Show activates the panel, enables input, puts the back button
 * into popup mode and selects the tab that the player manager has stored. On the player's first
 * shop visit, Show also adds an introduction popup.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRATRA
{
    public class ShopPopup : UIElement
    {
        private readonly IUIManager _uiManager;
        private readonly ISoundManager _soundManager;
        private readonly IPlayerManager _playerManager;

        private GameObject _canvas;

        private GameObject _popup;
        private GameObject _popupPrefab;
        private GameObject _shopFirstEnter;

        //Toggles
        private Toggle _toggleItems;
        private Toggle _toggleBelts;
        private Toggle _toggleAssets;

        public ShopPopup()
        {
            _uiManager = AppJALRATRA.Get<IUIManager>();
            _soundManager = AppJALRATRA.Get<ISoundManager>();
            _playerManager = AppJALRATRA.Get<IPlayerManager>();
        }

        public void Init()
        {
            _canvas = GameObject.Find("Canvas");
            _popupPrefab = Resources.Load("UI/ShopBottomPanel") as GameObject;
            _popup = GameObject.Instantiate(_popupPrefab);
            _popup.transform.SetParent(_canvas.transform, false);

            // These child paths must exist in the prefab: Find returns null for a missing path,
            // and the GetComponent call on it then throws.
            _toggleItems = _popup.transform.Find("Panel_Buttom/Panel_Items")
                .GetComponent<Toggle>();
            _toggleBelts = _popup.transform.Find("Panel_Buttom/Panel_Belts")
            .GetComponent<Toggle>();
            _toggleAssets = _popup.transform.Find("Panel_Buttom/Panel_Assets")
                .GetComponent<Toggle>();

            // Each listener ignores the event argument and passes the toggle's current isOn value
            // instead, so on shows that tab's popup and off hides it.
            _toggleItems.onValueChanged.AddListener((bool isOn) =>
            {
                OnToggleValueChanged(Enumerators.UIElementEnum.POPUP_SHOP_ITEMS, _toggleItems.isOn);
            });
            _toggleBelts.onValueChanged.AddListener((bool isOn) =>
            {
                OnToggleValueChanged(Enumerators.UIElementEnum.POPUP_SHOP_BELTS, _toggleBelts.isOn);
            });
            _toggleAssets.onValueChanged.AddListener((bool isOn) =>
            {
                OnToggleValueChanged(Enumerators.UIElementEnum.POPUP_SHOP_ASSETS, _toggleAssets.isOn);
            });

            // The panel starts hidden until Show is called.
            Hide();
        }

        public void Update()
        {
        }

        public void Show()
        {
            _popup.SetActive(true);
            AppJALRATRA.Get<IInputManager>().IsInputEnabled = true;
            (AppJALRATRA.Get<IStateManager>() as StateManager).backButtonState = Enumerators.BackButtonState.POPUP;
            _uiManager.ShowPopup(_playerManager.GetShopElement);

            // Toggle only raises onValueChanged when its value actually changes, so setting false
            // and then true forces the listener to run. If the tab was already on, its popup is
            // hidden and then shown again. Any other element value falls back to the items tab.
            switch (_playerManager.GetShopElement)
            {
                case Enumerators.UIElementEnum.POPUP_SHOP_ITEMS:
                    _toggleItems.isOn = false;
                    _toggleItems.isOn = true;
                    break;
                case Enumerators.UIElementEnum.POPUP_SHOP_BELTS:
                    _toggleBelts.isOn = false;
                    _toggleBelts.isOn = true;
                    break;
                case Enumerators.UIElementEnum.POPUP_SHOP_ASSETS:
                    _toggleAssets.isOn = false;
                    _toggleAssets.isOn = true;
                    break;
                default:
                    _toggleItems.isOn = false;
                    _toggleItems.isOn = true;
                    break;
            }

            // The flag is cleared before the intro popup is built, so it appears only once for
            // this PlayerInfo. Its exit button only deactivates it and does not destroy it.
            if (AppJALRATRA.Get<IDataManager>().PlayerInfo.isFirstShopEnter)
            {
                AppJALRATRA.Get<IDataManager>().PlayerInfo.isFirstShopEnter = false;
                _shopFirstEnter = GameObject.Instantiate(Resources.Load("UI/PopUp/ShopFirstEnterPopup") as GameObject);
                _shopFirstEnter.transform.SetParent(_canvas.transform, false);
                _shopFirstEnter.transform.Find("Button_Exit").GetComponent<Button>()
                    .onClick.AddListener(() =>
                        {
                            _shopFirstEnter.SetActive(false);
                        });
            }
        }

        public void Hide()
        {
            _popup.SetActive(false);
        }

        /// <summary>
        /// Passes a tab's state to the UI manager, with popUp naming the popup to show or hide.
        /// </summary>
        private void OnToggleValueChanged(Enumerators.UIElementEnum popUp, bool isOn)
        {
            if (isOn)
            {
                _uiManager.ShowPopup(popUp);
            }
            else
            {
                _uiManager.HidePopup(popUp);
            }
        }
    }
}
