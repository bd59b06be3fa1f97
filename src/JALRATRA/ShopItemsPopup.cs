/*
 * Runs a skin shop popup. Init builds the popup from a prefab under the scene's Canvas, wires its
 * toggles and buttons, and hides it; Show must come after Init, because it uses the objects Init
 * found. Six toggles form a carousel that the arrow buttons and player swipes step through. Each
 * selected toggle shows its panel and puts a matching texture on the player's mesh. Each buy
 * button charges gems through the player manager, stores ownership in the data manager's player
 * info, saves it, and hides the buy buttons of skins already owned.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace JALRATRA
{
    public class ShopItemsPopup : UIElement
    {
        /// <summary>
        /// Service interfaces, resolved once in the constructor and kept for the popup's lifetime.
        /// </summary>
        private IUIManager _uiManager;
        private ISoundManager _soundManager;
        private IInputManager _inputManager;
        private IPlayerManager _playerManager;
        private IDataManager _dataManager;

        private GameObject _canvas;
        private GameObject _popup;
        private GameObject _popupPrefab;
        private GameObject _player;

        /// <summary>
        /// One panel per toggle, in carousel order; only the toggled-on panel is meant to be
        /// active.
        /// </summary>
        private GameObject _panelDefault;
        private GameObject _panelArgeela;
        private GameObject _panelSuperShaolin;
        private GameObject _panelKing;
        private GameObject _panelFuture;
        private GameObject _panelLava;

        private Button _buttonLeft;
        private Button _buttonRight;

        private Button _buttonBuyArgeela;
        private Button _buttonBuySuperShaolin;
        private Button _buttonBuyKing;
        private Button _buttonBuyFuture;
        private Button _buttonBuyLava;

        /// <summary>
        /// Carousel positions 0 to 5. Toggle 0 drives the default panel, and toggles 1 to 5 drive
        /// the five skin panels in the order declared below.
        /// </summary>
        private Toggle _toogle0;
        private Toggle _toogle1;
        private Toggle _toogle2;
        private Toggle _toogle3;
        private Toggle _toogle4;
        private Toggle _toogle5;

        private Text _textPriceArgeela;
        private Text _textPriceSuperShaolin;
        private Text _textPriceKing;
        private Text _textPriceFuture;
        private Text _textPriceLava;

        /// <summary>
        /// Prices in gems, used both for the button labels in Init and for the charge in BuyItem,
        /// so changing one value changes both.
        /// </summary>
        private int _priceArgeela = 50;
        private int _priceSuperShaolin = 200;
        private int _priceKing = 200;
        private int _priceFuture = 500;
        private int _priceLava = 500;

        /// <summary>
        /// The services come from AppJALRATRA at construction, so whatever Get returns at that
        /// moment is what the popup keeps using.
        /// </summary>
        public ShopItemsPopup()
        {
            _uiManager = AppJALRATRA.Get<IUIManager>();
            _soundManager = AppJALRATRA.Get<ISoundManager>();
            _inputManager = AppJALRATRA.Get<IInputManager>();
            _playerManager = AppJALRATRA.Get<IPlayerManager>();
            _dataManager = AppJALRATRA.Get<IDataManager>();
        }

        ~ShopItemsPopup()
        {

        }

        public void Init()
        {
            // The canvas and the player are looked up by object name, so a scene without those
            // names leaves the fields null and later calls on them fail.
            _canvas = GameObject.Find("Canvas");
            _popupPrefab = Resources.Load("UI/PopUp/ShopItemsPopup") as GameObject;
            // SetParent with false keeps the prefab's local layout relative to the canvas instead
            // of preserving its world position.
            _popup = Object.Instantiate(_popupPrefab);
            _popup.transform.SetParent(_canvas.transform, false);

            // The player object is kept only so that OnToogleValueChanged can find its mesh and
            // swap the texture.
            _player = GameObject.Find("BelvitoLoadout_NewBelvito");

            // Every path below must match the prefab hierarchy; a missing child makes Find return
            // null, and the following member access throws.
            _panelDefault = _popup.transform.Find("Panel_Default").gameObject;
            _panelArgeela = _popup.transform.Find("Panel_Argeela").gameObject;
            _panelSuperShaolin = _popup.transform.Find("Panel_SuperShaolin").gameObject;
            _panelKing = _popup.transform.Find("Panel_King").gameObject;
            _panelFuture = _popup.transform.Find("Panel_Future").gameObject;
            _panelLava = _popup.transform.Find("Panel_Lava").gameObject;

            _toogle0 = _popup.transform.Find("ToggleGroup_PointsFife/ToggleGroup_PointsFife/Toggle_Points0").GetComponent<Toggle>();
            _toogle1 = _popup.transform.Find("ToggleGroup_PointsFife/ToggleGroup_PointsFife/Toggle_Points1").GetComponent<Toggle>();
            _toogle2 = _popup.transform.Find("ToggleGroup_PointsFife/ToggleGroup_PointsFife/Toggle_Points2").GetComponent<Toggle>();
            _toogle3 = _popup.transform.Find("ToggleGroup_PointsFife/ToggleGroup_PointsFife/Toggle_Points3").GetComponent<Toggle>();
            _toogle4 = _popup.transform.Find("ToggleGroup_PointsFife/ToggleGroup_PointsFife/Toggle_Points4").GetComponent<Toggle>();
            _toogle5 = _popup.transform.Find("ToggleGroup_PointsFife/ToggleGroup_PointsFife/Toggle_Points5").GetComponent<Toggle>();

            _buttonRight = _popup.transform.Find("ArrowPanel/Botton_ArrowRight").GetComponent<Button>();
            _buttonLeft = _popup.transform.Find("ArrowPanel/Botton_ArrowLeft").GetComponent<Button>();

            _buttonBuyArgeela = _panelArgeela.transform.Find("Button_Buy").GetComponent<Button>();
            _buttonBuySuperShaolin = _panelSuperShaolin.transform.Find("Button_Buy").GetComponent<Button>();
            _buttonBuyKing = _panelKing.transform.Find("Button_Buy").GetComponent<Button>();
            _buttonBuyFuture = _panelFuture.transform.Find("Button_Buy").GetComponent<Button>();
            _buttonBuyLava = _panelLava.transform.Find("Button_Buy").GetComponent<Button>();

            _textPriceArgeela = _panelArgeela.transform.Find("Button_Buy/Text_Price").GetComponent<Text>();
            _textPriceSuperShaolin = _panelSuperShaolin.transform.Find("Button_Buy/Text_Price").GetComponent<Text>();
            _textPriceKing = _panelKing.transform.Find("Button_Buy/Text_Price").GetComponent<Text>();
            _textPriceFuture = _panelFuture.transform.Find("Button_Buy/Text_Price").GetComponent<Text>();
            _textPriceLava = _panelLava.transform.Find("Button_Buy/Text_Price").GetComponent<Text>();

            // With a price of 50 the label reads "50", a line break, then " GEMS".
            _textPriceArgeela.text = _priceArgeela + "\n GEMS";
            _textPriceSuperShaolin.text = _priceSuperShaolin + "\n GEMS";
            _textPriceKing.text = _priceKing + "\n GEMS";
            _textPriceFuture.text = _priceFuture + "\n GEMS";
            _textPriceLava.text = _priceLava + "\n GEMS";

            // Each lambda ignores its argument and reads the toggle's own isOn. The third value is
            // an index into the player manager's texture list: 0 for the default panel, then 6 to
            // 10 for the five skins.
            _toogle0.onValueChanged.AddListener((bool isOn) => { OnToogleValueChanged(_panelDefault, _toogle0.isOn, 0); });
            _toogle1.onValueChanged.AddListener((bool isOn) => { OnToogleValueChanged(_panelArgeela, _toogle1.isOn, 6); });
            _toogle2.onValueChanged.AddListener((bool isOn) => { OnToogleValueChanged(_panelSuperShaolin, _toogle2.isOn, 7); });
            _toogle3.onValueChanged.AddListener((bool isOn) => { OnToogleValueChanged(_panelKing, _toogle3.isOn, 8); });
            _toogle4.onValueChanged.AddListener((bool isOn) => { OnToogleValueChanged(_panelFuture, _toogle4.isOn, 9); });
            _toogle5.onValueChanged.AddListener((bool isOn) => { OnToogleValueChanged(_panelLava, _toogle5.isOn, 10); });

            _buttonLeft.onClick.AddListener(() => { OnClickLeft(); });
            _buttonRight.onClick.AddListener(() => { OnClickRight(); });

            // The ownership flag takes BuyItem's result, so a purchase that lacks gems writes
            // false. Saving runs after every click, and the final refresh hides the button once
            // the flag is true.
            _buttonBuyArgeela.onClick.AddListener(() => { _dataManager.PlayerInfo.isGetArgeelaSkin = BuyItem(_priceArgeela); _dataManager.SavePlayerData(); CheckIfItemsWasBuyed(); });
            _buttonBuySuperShaolin.onClick.AddListener(() => { _dataManager.PlayerInfo.isGetSuperShaolinSkin = BuyItem(_priceSuperShaolin); _dataManager.SavePlayerData(); CheckIfItemsWasBuyed(); });
            _buttonBuyKing.onClick.AddListener(() => { _dataManager.PlayerInfo.isGetKingSkin = BuyItem(_priceKing); _dataManager.SavePlayerData(); CheckIfItemsWasBuyed(); });
            _buttonBuyFuture.onClick.AddListener(() => { _dataManager.PlayerInfo.isGetFutureSkin = BuyItem(_priceFuture); _dataManager.SavePlayerData(); CheckIfItemsWasBuyed(); });
            _buttonBuyLava.onClick.AddListener(() => { _dataManager.PlayerInfo.isGetLavaSkin = BuyItem(_priceLava); _dataManager.SavePlayerData(); CheckIfItemsWasBuyed(); });

            // Buttons for skins already owned in the loaded data are hidden before the popup is
            // first shown.
            CheckIfItemsWasBuyed();

            // Only the default panel stays active after Init; Show then selects the toggle that
            // matches the player manager's panel number.
            _panelArgeela.SetActive(false);
            _panelSuperShaolin.SetActive(false);
            _panelKing.SetActive(false);
            _panelFuture.SetActive(false);
            _panelLava.SetActive(false);

            // The popup ends Init inactive and stays hidden until Show is called.
            Hide();
        }

        public void Update()
        {

        }

        public void Show()
        {
            // Show also enables input on the concrete InputManager. It removes the swipe handlers
            // several times before adding them once, so repeated Show calls keep a single
            // subscription; a left swipe moves right, and a right swipe moves left.
            _popup.SetActive(true);

            ((InputManager)AppJALRATRA.Get<IInputManager>())._isInputEnabled = true;

            ((InputManager)_inputManager).PlayerSwipeLeftEvent -= OnClickRight;
            ((InputManager)_inputManager).PlayerSwipeRightEvent -= OnClickLeft;

            ((InputManager)_inputManager).PlayerSwipeLeftEvent -= OnClickRight;
            ((InputManager)_inputManager).PlayerSwipeRightEvent -= OnClickLeft;

            ((InputManager)_inputManager).PlayerSwipeLeftEvent -= OnClickRight;
            ((InputManager)_inputManager).PlayerSwipeRightEvent -= OnClickLeft;

            ((InputManager)_inputManager).PlayerSwipeLeftEvent -= OnClickRight;
            ((InputManager)_inputManager).PlayerSwipeRightEvent -= OnClickLeft;

            ((InputManager)_inputManager).PlayerSwipeLeftEvent -= OnClickRight;
            ((InputManager)_inputManager).PlayerSwipeRightEvent -= OnClickLeft;

            ((InputManager)_inputManager).PlayerSwipeLeftEvent -= OnClickRight;
            ((InputManager)_inputManager).PlayerSwipeRightEvent -= OnClickLeft;

            ((InputManager)_inputManager).PlayerSwipeLeftEvent += OnClickRight;
            ((InputManager)_inputManager).PlayerSwipeRightEvent += OnClickLeft;

            // Setting false first gives the toggle a real change to report even if it was already
            // on, so its listener runs, the panel shows and the texture is applied. Any number
            // outside 0 to 5 falls back to toggle 0.
            switch (_playerManager.GetPanelNumber)
            {
                case 0:
                    _toogle0.isOn = false;
                    _toogle0.isOn = true;
                    break;
                case 1:
                    _toogle1.isOn = false;
                    _toogle1.isOn = true;
                    break;
                case 2:
                    _toogle2.isOn = false;
                    _toogle2.isOn = true;
                    break;
                case 3:
                    _toogle3.isOn = false;
                    _toogle3.isOn = true;
                    break;
                case 4:
                    _toogle4.isOn = false;
                    _toogle4.isOn = true;
                    break;
                case 5:
                    _toogle5.isOn = false;
                    _toogle5.isOn = true;
                    break;
                default:
                    _toogle0.isOn = false;
                    _toogle0.isOn = true;
                    break;
            }
        }

        /// <summary>
        /// Removes the swipe handlers that Show added, so swipes stop moving the carousel while the
        /// popup is hidden, and then deactivates the popup.
        /// </summary>
        public void Hide()
        {
            ((InputManager)_inputManager).PlayerSwipeLeftEvent -= OnClickRight;
            ((InputManager)_inputManager).PlayerSwipeRightEvent -= OnClickLeft;

            ((InputManager)_inputManager).PlayerSwipeLeftEvent -= OnClickRight;
            ((InputManager)_inputManager).PlayerSwipeRightEvent -= OnClickLeft;

            ((InputManager)_inputManager).PlayerSwipeLeftEvent -= OnClickRight;
            ((InputManager)_inputManager).PlayerSwipeRightEvent -= OnClickLeft;

            ((InputManager)_inputManager).PlayerSwipeLeftEvent -= OnClickRight;
            ((InputManager)_inputManager).PlayerSwipeRightEvent -= OnClickLeft;

            ((InputManager)_inputManager).PlayerSwipeLeftEvent -= OnClickRight;
            ((InputManager)_inputManager).PlayerSwipeRightEvent -= OnClickLeft;

            ((InputManager)_inputManager).PlayerSwipeLeftEvent -= OnClickRight;
            ((InputManager)_inputManager).PlayerSwipeRightEvent -= OnClickLeft;

            _popup.SetActive(false);
        }

        /// <summary>
        /// Steps the carousel back by one, wrapping from 0 to 5. The first toggle found on, checked
        /// in order 0 to 5, decides the move; if none is on, nothing changes. Example: toggle 3 on
        /// turns toggle 2 on, which shows the panel for index 7.
        /// </summary>
        private void OnClickLeft()
        {
            if (_toogle0.isOn)
            {
                _toogle5.isOn = true;
            }
            else if (_toogle1.isOn)
            {
                _toogle0.isOn = true;
            }
            else if (_toogle2.isOn)
            {
                _toogle1.isOn = true;
            }
            else if (_toogle3.isOn)
            {
                _toogle2.isOn = true;
            }
            else if (_toogle4.isOn)
            {
                _toogle3.isOn = true;
            }
            else if (_toogle5.isOn)
            {
                _toogle4.isOn = true;
            }
        }

        /// <summary>
        /// Steps forward by one, wrapping from 5 to 0; a left swipe calls this as well. Example:
        /// toggle 5 on turns toggle 0 on and restores the texture at index 0.
        /// </summary>
        private void OnClickRight()
        {
            if (_toogle0.isOn)
            {
                _toogle1.isOn = true;
            }
            else if (_toogle1.isOn)
            {
                _toogle2.isOn = true;
            }
            else if (_toogle2.isOn)
            {
                _toogle3.isOn = true;
            }
            else if (_toogle3.isOn)
            {
                _toogle4.isOn = true;
            }
            else if (_toogle4.isOn)
            {
                _toogle5.isOn = true;
            }
            else if (_toogle5.isOn)
            {
                _toogle0.isOn = true;
            }
        }

        /// <summary>
        /// Handles both directions of a toggle change. Turning on plays a click, shows the panel
        /// and sets the texture at index skin on the player's skinned mesh. Turning off only hides
        /// the panel and leaves the texture as it is.
        /// </summary>
        private void OnToogleValueChanged(GameObject panel, bool isOn, int skin)
        {
            if (panel != null)
            {
                if (isOn)
                {
                    _soundManager.PlaySound(Enumerators.SoundCode.CLICK, false);
                    panel.SetActive(true);
                    // The mesh is found by its full path under the player object each time, and
                    // the texture list must hold an entry at every index the toggles pass, up to
                    // 10.
                    _player.transform.Find("BelvitoNew_LowRes:Belvito_Rig_TopNode_g/BelvitoNew_LowRes:Belvito/BelvitoNew_LowRes:ZBrushPolyMesh3D").GetComponent<SkinnedMeshRenderer>().material.mainTexture = _playerManager.GetPlayerTextures[skin];
                }
                else
                {
                    panel.SetActive(false);
                }
            }
        }

        /// <summary>
        /// The click sound plays even when the purchase fails. Gems must be at least the price, so
        /// 50 gems buys the 50 gem skin and leaves 0. The caller saves the data after it sets the
        /// ownership flag.
        /// </summary>
        private bool BuyItem(int itemPrice)
        {
            _soundManager.PlaySound(Enumerators.SoundCode.CLICK, false);

            // Stays false unless the gems were deducted, so the caller can tell a real purchase
            // from a refused one.
            bool isItemBuying = false;

            if (_playerManager.GetGems >= itemPrice)
            {
                // The charge goes through ChangeGems as a negative amount, so 200 gems paying 200
                // leaves 0.
                _playerManager.ChangeGems(-itemPrice);

                isItemBuying = true;
            }

            return isItemBuying;
        }

        /// <summary>
        /// Checks all five skins on every call, not only the one just bought, so it also serves as
        /// the initial sync from saved data.
        /// </summary>
        private void CheckIfItemsWasBuyed()
        {
            CheckItem(_dataManager.PlayerInfo.isGetArgeelaSkin, _buttonBuyArgeela);
            CheckItem(_dataManager.PlayerInfo.isGetSuperShaolinSkin, _buttonBuySuperShaolin);
            CheckItem(_dataManager.PlayerInfo.isGetKingSkin, _buttonBuyKing);
            CheckItem(_dataManager.PlayerInfo.isGetFutureSkin, _buttonBuyFuture);
            CheckItem(_dataManager.PlayerInfo.isGetLavaSkin, _buttonBuyLava);
        }

        /// <summary>
        /// Only hides a button and never shows it again, so a false flag leaves the button in
        /// whatever state it already has.
        /// </summary>
        private void CheckItem(bool isItemAlreadyGet, Button button)
        {
            if (isItemAlreadyGet)
            {
                button.gameObject.SetActive(false);
            }
        }
    }
}
