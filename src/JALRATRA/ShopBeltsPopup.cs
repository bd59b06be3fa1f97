/*
 * Runs a shop popup with five coloured panels, and each panel sells three items (shorts, gloves,
 * shoes) for KO. Init must run before Show or Hide. It instantiates the prefab under Canvas,
 * caches every widget by its hierarchy path, wires the listeners, applies the level locks, owned
 * marks and prices, and then hides everything. Show picks a panel from the player manager's panel
 * number by switching a toggle on, and the toggle listeners activate the panels; the arrow buttons
 * and swipes step through the toggles in a ring. Each buy handler charges KO through BuyItem,
 * stores and saves the owned flag, refreshes the marks, has the player manager recompute belts,
 * and opens the loadout popup once that colour's belt is earned.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRATRA
{
    public class ShopBeltsPopup : UIElement
    {
        /// <summary>
        /// Service references resolved once in the constructor through AppJALRATRA and reused by
        /// every handler below; none of them is fetched again later.
        /// </summary>
        private IUIManager _uiManager;
        private ISoundManager _soundManager;
        private IInputManager _inputManager;
        private IPlayerManager _playerManager;
        private IDataManager _dataManager;

        /// <summary>
        /// _popupPrefab is the asset loaded from Resources, and _popup is the instance created from
        /// it under the Canvas; all widget lookups in Init search inside _popup.
        /// </summary>
        private GameObject _canvas;
        private GameObject _popup;
        private GameObject _popupPrefab;

        /// <summary>
        /// One panel per colour; Init turns all of them off, and after that the toggle listeners
        /// turn a panel on or off as its toggle changes.
        /// </summary>
        private GameObject _panelRed;
        private GameObject _panelBlue;
        private GameObject _panelYellow;
        private GameObject _panelWhite;
        private GameObject _panelGreen;

        /// <summary>
        /// Each colour has a Trousers, Glowes and Shoes pay button; the Trousers ones are looked up
        /// under Panel_Shorts and the Glowes ones under Panel_Glove in the prefab.
        /// </summary>
        private Button _buttonLeft;
        private Button _buttonRight;
        private Button _buttonRedTrousers;
        private Button _buttonRedGlowes;
        private Button _buttonRedShoes;
        private Button _buttonBlueTrousers;
        private Button _buttonBlueGlowes;
        private Button _buttonBlueShoes;
        private Button _buttonYellowTrousers;
        private Button _buttonYellowGlowes;
        private Button _buttonYellowShoes;
        private Button _buttonWhiteTrousers;
        private Button _buttonWhiteGlowes;
        private Button _buttonWhiteShoes;
        private Button _buttonGreenTrousers;
        private Button _buttonGreenGlowes;
        private Button _buttonGreenShoes;

        /// <summary>
        /// Image_Yes marks, which stay hidden until CheckItem finds the matching owned flag set in
        /// PlayerInfo.
        /// </summary>
        private Image _imageRedTrousersWasBuyed;
        private Image _imageRedGlowesWasBuyed;
        private Image _imageRedShoesWasBuyed;
        private Image _imageBlueTrousersWasBuyed;
        private Image _imageBlueGlowesWasBuyed;
        private Image _imageBlueShoesWasBuyed;
        private Image _imageYellowTrousersWasBuyed;
        private Image _imageYellowGlowesWasBuyed;
        private Image _imageYellowShoesWasBuyed;
        private Image _imageWhiteTrousersWasBuyed;
        private Image _imageWhiteGlowesWasBuyed;
        private Image _imageWhiteShoesWasBuyed;
        private Image _imageGreenTrousersWasBuyed;
        private Image _imageGreenGlowesWasBuyed;
        private Image _imageGreenShoesWasBuyed;

        /// <summary>
        /// Unlock hints per colour; SetButtonsInteractible hides each one, together with its
        /// sibling Image_Unlock, once the player's level reaches that colour's threshold.
        /// </summary>
        private Text _textRedUnlock;
        private Text _textBlueUnlock;
        private Text _textYellowUnlock;
        private Text _textWhiteUnlock;
        private Text _textGreenUnlock;

        /// <summary>
        /// Price labels filled by SetPrices; they sit inside Panel_PayNow, so they vanish together
        /// with the pay button once the item is owned.
        /// </summary>
        private Text _textRedTrousers;
        private Text _textRedGlowes;
        private Text _textRedShoes;
        private Text _textBlueTrousers;
        private Text _textBlueGlowes;
        private Text _textBlueShoes;
        private Text _textYellowTrousers;
        private Text _textYellowGlowes;
        private Text _textYellowShoes;
        private Text _textWhiteTrousers;
        private Text _textWhiteGlowes;
        private Text _textWhiteShoes;
        private Text _textGreenTrousers;
        private Text _textGreenGlowes;
        private Text _textGreenShoes;

        /// <summary>
        /// Toggle_Points1 to Toggle_Points5 map in this order to red, blue, yellow, white and
        /// green, and that order is the ring walked by OnClickLeft and OnClickRight.
        /// </summary>
        private Toggle _toogleRed;
        private Toggle _toogleBlue;
        private Toggle _toogleYellow;
        private Toggle _toogleWhite;
        private Toggle _toogleGreen;

        /// <summary>
        /// Prices in KO; SetPrices shows them and BuyItem charges them from the same fields, so
        /// changing a value here changes both the label and the charge.
        /// </summary>
        private int _priceRedTrousers = 250;
        private int _priceRedGlowes = 150;
        private int _priceRedShoes = 50;

        private int _priceBlueTrousers = 3000;
        private int _priceBlueGlowes = 2500;
        private int _priceBlueShoes = 2000;

        private int _priceYellowTrousers = 4000;
        private int _priceYellowGlowes = 3500;
        private int _priceYellowShoes = 2500;

        private int _priceWhiteTrousers = 4000;
        private int _priceWhiteGlowes = 4000;
        private int _priceWhiteShoes = 3500;

        private int _priceGreenTrousers = 4500;
        private int _priceGreenGlowes = 4000;
        private int _priceGreenShoes = 3000;

        /// <summary>
        /// Only gathers services and subscribes to swipes; no UI exists yet, so Init must run
        /// before a swipe arrives or the handlers will touch null toggles.
        /// </summary>
        public ShopBeltsPopup()
        {
            _uiManager = AppJALRATRA.Get<IUIManager>();
            _soundManager = AppJALRATRA.Get<ISoundManager>();
            _inputManager = AppJALRATRA.Get<IInputManager>();
            _playerManager = AppJALRATRA.Get<IPlayerManager>();
            _dataManager = AppJALRATRA.Get<IDataManager>();
            //При добавлении свайпов 
            (_inputManager as InputManager).PlayerSwipeLeftEvent += OnClickRight;
            (_inputManager as InputManager).PlayerSwipeRightEvent += OnClickLeft;
        }

        /// <summary>
        /// Detaches the two swipe handlers with the same pairing used in the constructor, left
        /// swipe to OnClickRight and right swipe to OnClickLeft.
        /// </summary>
        ~ShopBeltsPopup()
        {
            (_inputManager as InputManager).PlayerSwipeLeftEvent -= OnClickRight;
            (_inputManager as InputManager).PlayerSwipeRightEvent -= OnClickLeft;
        }

        public void Init()
        {
            // GameObject.Find returns an active object with this name; if none is found, _canvas
            // is null and the SetParent call below throws.
            _canvas = GameObject.Find("Canvas");
            // The path is relative to a Resources folder; if the asset is missing, the as cast
            // yields null and the Instantiate call throws.
            _popupPrefab = Resources.Load("UI/PopUp/ShopBeltsPopup") as GameObject;
            _popup = GameObject.Instantiate(_popupPrefab);
            // Passing false for worldPositionStays keeps the prefab's own local layout relative to
            // the canvas instead of its world placement.
            _popup.transform.SetParent(_canvas.transform, false);

            // These child names must match the prefab exactly; transform.Find returns null on a
            // mismatch and the following .gameObject access throws.
            _panelRed = _popup.transform.Find("Panel_Red").gameObject;
            _panelBlue = _popup.transform.Find("Panel_Blue").gameObject;
            _panelYellow = _popup.transform.Find("Panel_Yellow").gameObject;
            _panelWhite = _popup.transform.Find("Panel_White").gameObject;
            _panelGreen = _popup.transform.Find("Panel_Green").gameObject;

            // The pay button's parent, Panel_PayNow, is the object CheckItem later hides as a
            // whole, and its grandparent (Panel_Shorts, Panel_Glove or Panel_Shoes) is where
            // Image_ItemWasBuy is searched.
            _buttonRedTrousers = _panelRed.transform.Find("Panel_Settings/Panel_Shorts/Panel_PayNow/Button_PayNow").GetComponent<Button>();
            _buttonRedGlowes = _panelRed.transform.Find("Panel_Settings/Panel_Glove/Panel_PayNow/Button_PayNow").GetComponent<Button>();
            _buttonRedShoes = _panelRed.transform.Find("Panel_Settings/Panel_Shoes/Panel_PayNow/Button_PayNow").GetComponent<Button>();
            _buttonBlueTrousers = _panelBlue.transform.Find("Panel_Settings/Panel_Shorts/Panel_PayNow/Button_PayNow").GetComponent<Button>();
            _buttonBlueGlowes = _panelBlue.transform.Find("Panel_Settings/Panel_Glove/Panel_PayNow/Button_PayNow").GetComponent<Button>();
            _buttonBlueShoes = _panelBlue.transform.Find("Panel_Settings/Panel_Shoes/Panel_PayNow/Button_PayNow").GetComponent<Button>();
            _buttonYellowTrousers = _panelYellow.transform.Find("Panel_Settings/Panel_Shorts/Panel_PayNow/Button_PayNow").GetComponent<Button>();
            _buttonYellowGlowes = _panelYellow.transform.Find("Panel_Settings/Panel_Glove/Panel_PayNow/Button_PayNow").GetComponent<Button>();
            _buttonYellowShoes = _panelYellow.transform.Find("Panel_Settings/Panel_Shoes/Panel_PayNow/Button_PayNow").GetComponent<Button>();
            _buttonWhiteTrousers = _panelWhite.transform.Find("Panel_Settings/Panel_Shorts/Panel_PayNow/Button_PayNow").GetComponent<Button>();
            _buttonWhiteGlowes = _panelWhite.transform.Find("Panel_Settings/Panel_Glove/Panel_PayNow/Button_PayNow").GetComponent<Button>();
            _buttonWhiteShoes = _panelWhite.transform.Find("Panel_Settings/Panel_Shoes/Panel_PayNow/Button_PayNow").GetComponent<Button>();
            _buttonGreenTrousers = _panelGreen.transform.Find("Panel_Settings/Panel_Shorts/Panel_PayNow/Button_PayNow").GetComponent<Button>();
            _buttonGreenGlowes = _panelGreen.transform.Find("Panel_Settings/Panel_Glove/Panel_PayNow/Button_PayNow").GetComponent<Button>();
            _buttonGreenShoes = _panelGreen.transform.Find("Panel_Settings/Panel_Shoes/Panel_PayNow/Button_PayNow").GetComponent<Button>();

            // Text_UnlockOn is a direct child of each colour panel, so its parent is the colour
            // panel, and SetButtonsInteractible looks up Image_Unlock there.
            _textRedUnlock = _panelRed.transform.Find("Text_UnlockOn").GetComponent<Text>();
            _textBlueUnlock = _panelBlue.transform.Find("Text_UnlockOn").GetComponent<Text>();
            _textYellowUnlock = _panelYellow.transform.Find("Text_UnlockOn").GetComponent<Text>();
            _textWhiteUnlock = _panelWhite.transform.Find("Text_UnlockOn").GetComponent<Text>();
            _textGreenUnlock = _panelGreen.transform.Find("Text_UnlockOn").GetComponent<Text>();

            // Text_HitScore shares Panel_PayNow with the pay button, which is why the price
            // disappears as soon as CheckItem hides that panel.
            _textRedTrousers = _panelRed.transform.Find("Panel_Settings/Panel_Shorts/Panel_PayNow/Text_HitScore").GetComponent<Text>();
            _textRedGlowes = _panelRed.transform.Find("Panel_Settings/Panel_Glove/Panel_PayNow/Text_HitScore").GetComponent<Text>();
            _textRedShoes = _panelRed.transform.Find("Panel_Settings/Panel_Shoes/Panel_PayNow/Text_HitScore").GetComponent<Text>();
            _textBlueTrousers = _panelBlue.transform.Find("Panel_Settings/Panel_Shorts/Panel_PayNow/Text_HitScore").GetComponent<Text>();
            _textBlueGlowes = _panelBlue.transform.Find("Panel_Settings/Panel_Glove/Panel_PayNow/Text_HitScore").GetComponent<Text>();
            _textBlueShoes = _panelBlue.transform.Find("Panel_Settings/Panel_Shoes/Panel_PayNow/Text_HitScore").GetComponent<Text>();
            _textYellowTrousers = _panelYellow.transform.Find("Panel_Settings/Panel_Shorts/Panel_PayNow/Text_HitScore").GetComponent<Text>();
            _textYellowGlowes = _panelYellow.transform.Find("Panel_Settings/Panel_Glove/Panel_PayNow/Text_HitScore").GetComponent<Text>();
            _textYellowShoes = _panelYellow.transform.Find("Panel_Settings/Panel_Shoes/Panel_PayNow/Text_HitScore").GetComponent<Text>();
            _textWhiteTrousers = _panelWhite.transform.Find("Panel_Settings/Panel_Shorts/Panel_PayNow/Text_HitScore").GetComponent<Text>();
            _textWhiteGlowes = _panelWhite.transform.Find("Panel_Settings/Panel_Glove/Panel_PayNow/Text_HitScore").GetComponent<Text>();
            _textWhiteShoes = _panelWhite.transform.Find("Panel_Settings/Panel_Shoes/Panel_PayNow/Text_HitScore").GetComponent<Text>();
            _textGreenTrousers = _panelGreen.transform.Find("Panel_Settings/Panel_Shorts/Panel_PayNow/Text_HitScore").GetComponent<Text>();
            _textGreenGlowes = _panelGreen.transform.Find("Panel_Settings/Panel_Glove/Panel_PayNow/Text_HitScore").GetComponent<Text>();
            _textGreenShoes = _panelGreen.transform.Find("Panel_Settings/Panel_Shoes/Panel_PayNow/Text_HitScore").GetComponent<Text>();

            // Image_Yes sits beside Panel_PayNow rather than inside it, so it stays visible when
            // the pay panel is hidden.
            _imageRedTrousersWasBuyed = _panelRed.transform.Find("Panel_Settings/Panel_Shorts/Image_Yes").GetComponent<Image>();
            _imageRedGlowesWasBuyed = _panelRed.transform.Find("Panel_Settings/Panel_Glove/Image_Yes").GetComponent<Image>();
            _imageRedShoesWasBuyed = _panelRed.transform.Find("Panel_Settings/Panel_Shoes/Image_Yes").GetComponent<Image>();
            _imageBlueTrousersWasBuyed = _panelBlue.transform.Find("Panel_Settings/Panel_Shorts/Image_Yes").GetComponent<Image>();
            _imageBlueGlowesWasBuyed = _panelBlue.transform.Find("Panel_Settings/Panel_Glove/Image_Yes").GetComponent<Image>();
            _imageBlueShoesWasBuyed = _panelBlue.transform.Find("Panel_Settings/Panel_Shoes/Image_Yes").GetComponent<Image>();
            _imageYellowTrousersWasBuyed = _panelYellow.transform.Find("Panel_Settings/Panel_Shorts/Image_Yes").GetComponent<Image>();
            _imageYellowGlowesWasBuyed = _panelYellow.transform.Find("Panel_Settings/Panel_Glove/Image_Yes").GetComponent<Image>();
            _imageYellowShoesWasBuyed = _panelYellow.transform.Find("Panel_Settings/Panel_Shoes/Image_Yes").GetComponent<Image>();
            _imageWhiteTrousersWasBuyed = _panelWhite.transform.Find("Panel_Settings/Panel_Shorts/Image_Yes").GetComponent<Image>();
            _imageWhiteGlowesWasBuyed = _panelWhite.transform.Find("Panel_Settings/Panel_Glove/Image_Yes").GetComponent<Image>();
            _imageWhiteShoesWasBuyed = _panelWhite.transform.Find("Panel_Settings/Panel_Shoes/Image_Yes").GetComponent<Image>();
            _imageGreenTrousersWasBuyed = _panelGreen.transform.Find("Panel_Settings/Panel_Shorts/Image_Yes").GetComponent<Image>();
            _imageGreenGlowesWasBuyed = _panelGreen.transform.Find("Panel_Settings/Panel_Glove/Image_Yes").GetComponent<Image>();
            _imageGreenShoesWasBuyed = _panelGreen.transform.Find("Panel_Settings/Panel_Shoes/Image_Yes").GetComponent<Image>();

            // The nested ToggleGroup_PointsFife path is repeated twice on purpose to reach the
            // inner object; the toggle index gives the colour order used by the navigation
            // methods.
            _toogleRed = _popup.transform.Find("ToggleGroup_PointsFife/ToggleGroup_PointsFife/Toggle_Points1").GetComponent<Toggle>();
            _toogleBlue = _popup.transform.Find("ToggleGroup_PointsFife/ToggleGroup_PointsFife/Toggle_Points2").GetComponent<Toggle>();
            _toogleYellow = _popup.transform.Find("ToggleGroup_PointsFife/ToggleGroup_PointsFife/Toggle_Points3").GetComponent<Toggle>();
            _toogleWhite = _popup.transform.Find("ToggleGroup_PointsFife/ToggleGroup_PointsFife/Toggle_Points4").GetComponent<Toggle>();
            _toogleGreen = _popup.transform.Find("ToggleGroup_PointsFife/ToggleGroup_PointsFife/Toggle_Points5").GetComponent<Toggle>();

            // Right and left arrows share their handlers with the swipes, so both routes step the
            // ring the same way.
            _buttonRight = _popup.transform.Find("ArrowPanel/Botton_ArrowRight").GetComponent<Button>();
            _buttonLeft = _popup.transform.Find("ArrowPanel/Botton_ArrowLeft").GetComponent<Button>();

            // Each listener ignores its isOn argument and reads the toggle's isOn, which already
            // holds the new value when onValueChanged fires; the panel to show is fixed per toggle
            // in the closure.
            _toogleRed.onValueChanged.AddListener((bool isOn) => { OnToogleValueChanged(_panelRed, _toogleRed.isOn); });
            _toogleBlue.onValueChanged.AddListener((bool isOn) => { OnToogleValueChanged(_panelBlue, _toogleBlue.isOn); });
            _toogleYellow.onValueChanged.AddListener((bool isOn) => { OnToogleValueChanged(_panelYellow, _toogleYellow.isOn); });
            _toogleWhite.onValueChanged.AddListener((bool isOn) => { OnToogleValueChanged(_panelWhite, _toogleWhite.isOn); });
            _toogleGreen.onValueChanged.AddListener((bool isOn) => { OnToogleValueChanged(_panelGreen, _toogleGreen.isOn); });

            // The lambdas only forward to the navigation methods, so all clicks and swipes share
            // the same stepping code.
            _buttonLeft.onClick.AddListener(() => 
            {
                OnClickLeft();
            });

            _buttonRight.onClick.AddListener(() => 
            {
                OnClickRight();
            });

            //Кнопки купить наборы
            _buttonRedTrousers.onClick.AddListener(() => 
            {
                // The order in each buy handler matters. The item flag is written and saved first,
                // then the bought marks are refreshed, then the player manager recomputes belts, and
                // only then is the belt flag read. Reading the belt before CheckIfGetBelt would see
                // the old value.
                _dataManager.PlayerInfo.isGetRedTrousers = BuyItem(_priceRedTrousers);
                // Saving happens after every click, including a failed purchase, where BuyItem
                // returned false and the flag is written false.
                _dataManager.SavePlayerData();
                // This refreshes all fifteen items, not just the one clicked; only the newly owned
                // item changes, because CheckItem never undoes a mark.
                CheckIfItemsWasBuyed();
                (_playerManager as PlayerManager).CheckIfGetBelt();
                // Each colour's three handlers pass that colour's belt flag, so buying a red item
                // can only trigger the loadout switch for the red belt.
                CheckBelt(_dataManager.PlayerInfo.isGetRedBelt);
            });

            _buttonRedGlowes.onClick.AddListener(() => 
            {
                // The same order applies for gloves: flag, save, refresh marks, recompute belts,
                // then read the red belt.
                _dataManager.PlayerInfo.isGetRedGlowes = BuyItem(_priceRedGlowes);
                _dataManager.SavePlayerData();
                CheckIfItemsWasBuyed();
                (_playerManager as PlayerManager).CheckIfGetBelt();
                CheckBelt(_dataManager.PlayerInfo.isGetRedBelt);
            });

            _buttonRedShoes.onClick.AddListener(() => 
            {
                // Red shoes cost 50, so a balance of 50 buys them and leaves 0, while 49 leaves
                // the balance untouched and writes false.
                _dataManager.PlayerInfo.isGetRedShoes = BuyItem(_priceRedShoes);
                _dataManager.SavePlayerData();
                CheckIfItemsWasBuyed();
                (_playerManager as PlayerManager).CheckIfGetBelt();
                CheckBelt(_dataManager.PlayerInfo.isGetRedBelt);
            });

            _buttonBlueTrousers.onClick.AddListener(() => 
            {
                // With a balance of 2999, BuyItem(3000) returns false, so isGetBlueTrousers is
                // written false and no KO is taken.
                _dataManager.PlayerInfo.isGetBlueTrousers = BuyItem(_priceBlueTrousers);
                _dataManager.SavePlayerData();
                CheckIfItemsWasBuyed();
                (_playerManager as PlayerManager).CheckIfGetBelt();
                // Blue handlers read isGetBlueBelt only after CheckIfGetBelt has run, so a belt
                // completed by this purchase is already visible here.
                CheckBelt(_dataManager.PlayerInfo.isGetBlueBelt);
            });

            _buttonBlueGlowes.onClick.AddListener(() => 
            {
                _dataManager.PlayerInfo.isGetBlueGlowes = BuyItem(_priceBlueGlowes);
                _dataManager.SavePlayerData();
                CheckIfItemsWasBuyed();
                (_playerManager as PlayerManager).CheckIfGetBelt();
                CheckBelt(_dataManager.PlayerInfo.isGetBlueBelt);
            });

            _buttonBlueShoes.onClick.AddListener(() => 
            {
                _dataManager.PlayerInfo.isGetBlueShoes = BuyItem(_priceBlueShoes);
                _dataManager.SavePlayerData();
                CheckIfItemsWasBuyed();
                (_playerManager as PlayerManager).CheckIfGetBelt();
                CheckBelt(_dataManager.PlayerInfo.isGetBlueBelt);
            });
            
            _buttonYellowTrousers.onClick.AddListener(() => 
            {
                // Yellow trousers cost 4000; a balance of 5000 leaves 1000 after the purchase, and
                // the flag is saved before the belt recompute.
                _dataManager.PlayerInfo.isGetYellowTrousers = BuyItem(_priceYellowTrousers);
                _dataManager.SavePlayerData();
                CheckIfItemsWasBuyed();
                (_playerManager as PlayerManager).CheckIfGetBelt();
                CheckBelt(_dataManager.PlayerInfo.isGetYellowBelt);
            });

            _buttonYellowGlowes.onClick.AddListener(() => 
            {
                _dataManager.PlayerInfo.isGetYellowGlowes = BuyItem(_priceYellowGlowes);
                _dataManager.SavePlayerData();
                CheckIfItemsWasBuyed();
                (_playerManager as PlayerManager).CheckIfGetBelt();
                CheckBelt(_dataManager.PlayerInfo.isGetYellowBelt);
            });

            _buttonYellowShoes.onClick.AddListener(() => 
            {
                _dataManager.PlayerInfo.isGetYellowShoes = BuyItem(_priceYellowShoes);
                _dataManager.SavePlayerData();
                CheckIfItemsWasBuyed();
                (_playerManager as PlayerManager).CheckIfGetBelt();
                CheckBelt(_dataManager.PlayerInfo.isGetYellowBelt);
            });

            _buttonWhiteTrousers.onClick.AddListener(() => 
            {
                // White trousers and white gloves both cost 4000, so one balance check decides
                // either of them the same way.
                _dataManager.PlayerInfo.isGetWhiteTrousers = BuyItem(_priceWhiteTrousers);
                _dataManager.SavePlayerData();
                CheckIfItemsWasBuyed();
                (_playerManager as PlayerManager).CheckIfGetBelt();
                CheckBelt(_dataManager.PlayerInfo.isGetWhiteBelt);
            });

            _buttonWhiteGlowes.onClick.AddListener(() => 
            {
                _dataManager.PlayerInfo.isGetWhiteGlowes = BuyItem(_priceWhiteGlowes);
                _dataManager.SavePlayerData();
                CheckIfItemsWasBuyed();
                (_playerManager as PlayerManager).CheckIfGetBelt();
                CheckBelt(_dataManager.PlayerInfo.isGetWhiteBelt);
            });

            _buttonWhiteShoes.onClick.AddListener(() => 
            {
                _dataManager.PlayerInfo.isGetWhiteShoes = BuyItem(_priceWhiteShoes);
                _dataManager.SavePlayerData();
                CheckIfItemsWasBuyed();
                (_playerManager as PlayerManager).CheckIfGetBelt();
                CheckBelt(_dataManager.PlayerInfo.isGetWhiteBelt);
            });

            _buttonGreenTrousers.onClick.AddListener(() => 
            {
                // Green trousers cost 4500, the highest price in the shop; each green handler
                // checks isGetGreenBelt afterwards.
                _dataManager.PlayerInfo.isGetGreenTrousers = BuyItem(_priceGreenTrousers);
                _dataManager.SavePlayerData();
                CheckIfItemsWasBuyed();
                (_playerManager as PlayerManager).CheckIfGetBelt();
                CheckBelt(_dataManager.PlayerInfo.isGetGreenBelt);
            });

            _buttonGreenGlowes.onClick.AddListener(() => 
            {
                _dataManager.PlayerInfo.isGetGreenGlowes = BuyItem(_priceGreenGlowes);
                _dataManager.SavePlayerData();
                CheckIfItemsWasBuyed();
                (_playerManager as PlayerManager).CheckIfGetBelt();
                CheckBelt(_dataManager.PlayerInfo.isGetGreenBelt);
            });

            _buttonGreenShoes.onClick.AddListener(() => 
            {
                _dataManager.PlayerInfo.isGetGreenShoes = BuyItem(_priceGreenShoes);
                _dataManager.SavePlayerData();
                CheckIfItemsWasBuyed();
                (_playerManager as PlayerManager).CheckIfGetBelt();
                CheckBelt(_dataManager.PlayerInfo.isGetGreenBelt);
            });

            // SetButtonsInteractible enables buttons by level first, then CheckIfItemsWasBuyed
            // hides the pay panels of owned items whatever their interactable state, and SetPrices
            // fills the labels even inside hidden panels. All three run only here, so a level
            // reached after Init does not unlock further buttons in this instance.
            SetButtonsInteractible();
            CheckIfItemsWasBuyed();
            SetPrices();

            // With every panel off, only the toggle changes made by Show decide which panel
            // becomes visible.
            _panelRed.SetActive(false);
            _panelBlue.SetActive(false);
            _panelYellow.SetActive(false);
            _panelWhite.SetActive(false);
            _panelGreen.SetActive(false);

            // The popup starts hidden and is displayed only through Show.
            Hide();
        }

        public void Update()
        {

        }

        /// <summary>
        /// Makes the popup visible, sets the concrete InputManager's _isInputEnabled field, and
        /// then selects a starting panel through its toggle so that the listener does the panel
        /// switching.
        /// </summary>
        public void Show()
        {
            _popup.SetActive(true);
            (AppJALRATRA.Get<IInputManager>() as InputManager)._isInputEnabled = true;
            // Panel number 3 turns on the yellow toggle; 0, 1 and any value outside 0 to 5 all
            // fall back to the red toggle.
            switch (_playerManager.GetPanelNumber)
            {
                case 0:
                    // Switching off and back on makes the listener run for the on state even when
                    // the toggle was already on, so the panel is activated and the click sound
                    // plays.
                    _toogleRed.isOn = false;
                    _toogleRed.isOn = true;
                    break;

                case 1:
                    _toogleRed.isOn = false;
                    _toogleRed.isOn = true;
                    break;

                case 2:
                    _toogleBlue.isOn = false;
                    _toogleBlue.isOn = true;
                    break;

                case 3:
                    _toogleYellow.isOn = false;
                    _toogleYellow.isOn = true;
                    break;

                case 4:
                    _toogleWhite.isOn = false;
                    _toogleWhite.isOn = true;
                    break;

                case 5:
                    _toogleGreen.isOn = false;
                    _toogleGreen.isOn = true;
                    break;

                default:
                    _toogleRed.isOn = false;
                    _toogleRed.isOn = true;
                    break;
            }
        }

        /// <summary>
        /// Only deactivates the popup object; the toggles and panels keep their state until Show
        /// chooses again.
        /// </summary>
        public void Hide()
        {
            _popup.SetActive(false);
        }

        /// <summary>
        /// Steps one colour back in the ring: Blue to Red, Yellow to Blue, White to Yellow, Green
        /// to White, and Red wraps to Green. The first toggle found on, checked from red to green,
        /// decides the step, and if none is on nothing changes. Turning the target on fires its
        /// listener, which shows that panel with a click sound.
        /// </summary>
        private void OnClickLeft()
        {
            if (_toogleRed.isOn)
            {
                _toogleGreen.isOn = true;
            }
            else if (_toogleBlue.isOn)
            {
                _toogleRed.isOn = true;
            }
            else if (_toogleYellow.isOn)
            {
                _toogleBlue.isOn = true;
            }
            else if (_toogleWhite.isOn)
            {
                _toogleYellow.isOn = true;
            }
            else if (_toogleGreen.isOn)
            {
                _toogleWhite.isOn = true;
            }

        }

        /// <summary>
        /// Steps one colour forward in the ring: Red to Blue, Blue to Yellow, Yellow to White,
        /// White to Green, and Green wraps to Red. The first toggle found on, checked from red,
        /// decides the step, and if none is on nothing happens.
        /// </summary>
        private void OnClickRight()
        {
            if (_toogleRed.isOn)
            {
                _toogleBlue.isOn = true;
            }
            else if (_toogleBlue.isOn)
            {
                _toogleYellow.isOn = true;
            }
            else if (_toogleYellow.isOn)
            {
                _toogleWhite.isOn = true;
            }
            else if (_toogleWhite.isOn)
            {
                _toogleGreen.isOn = true;
            }
            else if (_toogleGreen.isOn)
            {
                _toogleRed.isOn = true;
            }

        }

        /// <summary>
        /// Shared listener for all five toggles; a null panel is ignored, and the click sound plays
        /// only for the panel being turned on, not for one being turned off.
        /// </summary>
        private void OnToogleValueChanged(GameObject panel, bool isOn)
        {
            if (panel != null)
            {
                if (isOn)
                {
                    _soundManager.PlaySound(Enumerators.SoundCode.CLICK, false);
                    panel.SetActive(true);
                }
                else
                {
                    panel.SetActive(false);
                }
            }
        }

        /// <summary>
        /// The click sound plays whether or not the purchase succeeds. KO is taken only when the
        /// balance covers the price, and an exact match is allowed. For example, a balance of 250
        /// buys red shorts at 250 and leaves 0. The return value is written straight into the
        /// item's owned flag by the caller, which then saves the player data.
        /// </summary>
        private bool BuyItem(int itemPrice)
        {
            _soundManager.PlaySound(Enumerators.SoundCode.CLICK, false);
            bool success = false;
            // If the balance is short, nothing is charged and false is returned.
            if (_playerManager.GetKo >= itemPrice)
            {
                // ChangeKO receives the negated price; for example, a balance of 3500 minus 2500
                // for yellow shoes leaves 1000.
                _playerManager.ChangeKO(-itemPrice);
                success = true;
            }
            return success;
        }

        /// <summary>
        /// Disables all fifteen pay buttons, then re-enables each colour whose level threshold is
        /// met: 2 for red, 10 for blue, 15 for yellow, 20 for white and 25 for green. The checks
        /// are independent, so a level of 12 enables red and blue, while yellow, white and green
        /// stay disabled with their unlock hints showing. Below level 2 every button stays
        /// disabled.
        /// </summary>
        void SetButtonsInteractible()
        {
            _buttonRedTrousers.interactable = false;
            _buttonRedGlowes.interactable = false;
            _buttonRedShoes.interactable = false;
            _buttonBlueTrousers.interactable = false;
            _buttonBlueGlowes.interactable = false;
            _buttonBlueShoes.interactable = false;
            _buttonYellowTrousers.interactable = false;
            _buttonYellowGlowes.interactable = false;
            _buttonYellowShoes.interactable = false;
            _buttonWhiteTrousers.interactable = false;
            _buttonWhiteGlowes.interactable = false;
            _buttonWhiteShoes.interactable = false;
            _buttonGreenTrousers.interactable = false;
            _buttonGreenGlowes.interactable = false;
            _buttonGreenShoes.interactable = false;

            // GetLevel is read again for each threshold; the blocks never disable anything, so the
            // reset above is what removes earlier access.
            if (_playerManager.GetLevel >= 2)
            {
                _buttonRedTrousers.interactable = true;
                _buttonRedGlowes.interactable = true;
                _buttonRedShoes.interactable = true;
                // Image_Unlock is looked up under the colour panel, which is the parent of
                // Text_UnlockOn; if that child is missing, .gameObject throws.
                _textRedUnlock.transform.parent.transform.Find("Image_Unlock").gameObject.SetActive(false);
                _textRedUnlock.gameObject.SetActive(false);
            }
            if (_playerManager.GetLevel >= 10)
            {
                _buttonBlueTrousers.interactable = true;
                _buttonBlueGlowes.interactable = true;
                _buttonBlueShoes.interactable = true;
                _textBlueUnlock.transform.parent.transform.Find("Image_Unlock").gameObject.SetActive(false);
                _textBlueUnlock.gameObject.SetActive(false);
            }

            if (_playerManager.GetLevel >= 15)
            {
                _buttonYellowTrousers.interactable = true;
                _buttonYellowGlowes.interactable = true;
                _buttonYellowShoes.interactable = true;
                // This block hides the unlock widgets of Panel_Yellow.
                _textYellowUnlock.transform.parent.transform.Find("Image_Unlock").gameObject.SetActive(false);
                _textYellowUnlock.gameObject.SetActive(false);
            }

            if (_playerManager.GetLevel >= 20)
            {
                _buttonWhiteTrousers.interactable = true;
                _buttonWhiteGlowes.interactable = true;
                _buttonWhiteShoes.interactable = true;
                // This block hides the unlock widgets of Panel_White.
                _textWhiteUnlock.transform.parent.transform.Find("Image_Unlock").gameObject.SetActive(false);
                _textWhiteUnlock.gameObject.SetActive(false);
            }
            if (_playerManager.GetLevel >= 25)
            {
                _buttonGreenTrousers.interactable = true;
                _buttonGreenGlowes.interactable = true;
                _buttonGreenShoes.interactable = true;
                _textGreenUnlock.transform.parent.transform.Find("Image_Unlock").gameObject.SetActive(false);
                _textGreenUnlock.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Reads each owned flag from PlayerInfo and passes it with that item's button and mark;
        /// the refresh is one-way because CheckItem acts only on true.
        /// </summary>
        void CheckIfItemsWasBuyed()
        {
            CheckItem(_dataManager.PlayerInfo.isGetRedTrousers, _buttonRedTrousers, _imageRedTrousersWasBuyed);
            CheckItem(_dataManager.PlayerInfo.isGetRedGlowes, _buttonRedGlowes, _imageRedGlowesWasBuyed);
            CheckItem(_dataManager.PlayerInfo.isGetRedShoes, _buttonRedShoes, _imageRedShoesWasBuyed);
            CheckItem(_dataManager.PlayerInfo.isGetBlueTrousers, _buttonBlueTrousers, _imageBlueTrousersWasBuyed);
            CheckItem(_dataManager.PlayerInfo.isGetBlueGlowes, _buttonBlueGlowes, _imageBlueGlowesWasBuyed);
            CheckItem(_dataManager.PlayerInfo.isGetBlueShoes, _buttonBlueShoes, _imageBlueShoesWasBuyed);
            CheckItem(_dataManager.PlayerInfo.isGetYellowTrousers, _buttonYellowTrousers, _imageYellowTrousersWasBuyed);
            CheckItem(_dataManager.PlayerInfo.isGetYellowGlowes, _buttonYellowGlowes, _imageYellowGlowesWasBuyed);
            CheckItem(_dataManager.PlayerInfo.isGetYellowShoes, _buttonYellowShoes, _imageYellowShoesWasBuyed);
            CheckItem(_dataManager.PlayerInfo.isGetWhiteTrousers, _buttonWhiteTrousers, _imageWhiteTrousersWasBuyed);
            CheckItem(_dataManager.PlayerInfo.isGetWhiteGlowes, _buttonWhiteGlowes, _imageWhiteGlowesWasBuyed);
            CheckItem(_dataManager.PlayerInfo.isGetWhiteShoes, _buttonWhiteShoes, _imageWhiteShoesWasBuyed);
            CheckItem(_dataManager.PlayerInfo.isGetGreenTrousers, _buttonGreenTrousers, _imageGreenTrousersWasBuyed);
            CheckItem(_dataManager.PlayerInfo.isGetGreenGlowes, _buttonGreenGlowes, _imageGreenGlowesWasBuyed);
            CheckItem(_dataManager.PlayerInfo.isGetGreenShoes, _buttonGreenShoes, _imageGreenShoesWasBuyed);
        }

        /// <summary>
        /// A false flag leaves everything as it is, so this never re-shows a pay panel or hides a
        /// mark that was already shown.
        /// </summary>
        void CheckItem(bool isItemAlreadyGet, Button button, Image getImage)
        {
            if (isItemAlreadyGet)
            {
                // Hiding the button's parent, Panel_PayNow, removes the button and its price text
                // together.
                button.transform.parent.gameObject.SetActive(false);
                getImage.gameObject.SetActive(true);
                // The grandparent is the item panel, such as Panel_Shorts; Image_ItemWasBuy must
                // be its child, or .gameObject throws.
                button.transform.parent.transform.parent.gameObject.transform.Find("Image_ItemWasBuy").gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Runs after every purchase attempt; it acts only when the given belt flag is true.
        /// </summary>
        void CheckBelt(bool isGetBelt)
        {
            if (isGetBelt)
            {
                // This popup hides itself first, then the UI manager swaps the shop popup for the
                // loadout clothes popup, and only after that is BelvitoGetBelt called on the
                // concrete PlayerManager.
                Hide();
                _uiManager.HidePopup(Enumerators.UIElementEnum.POPUP_SHOP);
                _uiManager.ShowPopup(Enumerators.UIElementEnum.POPUP_LOADOUT_CLOTHES);
                (_playerManager as PlayerManager).BelvitoGetBelt();
            }
        }

        /// <summary>
        /// Writes each price field into its label with int.ToString, which prints plain digits
        /// without group separators, for example 4000; it runs once in Init, so a later price
        /// change is not reflected until a new Init.
        /// </summary>
        void SetPrices()
        {
            _textRedTrousers.text = _priceRedTrousers.ToString();
            _textRedGlowes.text = _priceRedGlowes.ToString();
            _textRedShoes.text = _priceRedShoes.ToString();
            _textBlueTrousers.text = _priceBlueTrousers.ToString();
            _textBlueGlowes.text = _priceBlueGlowes.ToString();
            _textBlueShoes.text = _priceBlueShoes.ToString();
            _textYellowTrousers.text = _priceYellowTrousers.ToString();
            _textYellowGlowes.text = _priceYellowGlowes.ToString();
            _textYellowShoes.text = _priceYellowShoes.ToString();
            _textWhiteTrousers.text = _priceWhiteTrousers.ToString();
            _textWhiteGlowes.text = _priceWhiteGlowes.ToString();
            _textWhiteShoes.text = _priceWhiteShoes.ToString();
            _textGreenTrousers.text = _priceGreenTrousers.ToString();
            _textGreenGlowes.text = _priceGreenGlowes.ToString();
            _textGreenShoes.text = _priceGreenShoes.ToString();
        }
    }
}
