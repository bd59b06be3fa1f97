/*
 * Builds and runs a three-page shop popup. Init loads the popup prefab under the scene canvas,
 * finds its panels, toggles, arrow buttons and per-pack buttons and texts by child path, fills in
 * the shown amounts and prices, wires the click handlers, then hides everything. The three toggles
 * choose which panel is visible, and the arrow buttons and input swipes step through them in a
 * ring. Asset and gem packs go through the in-app purchase manager and grant their rewards in its
 * callback, while shield and health packs are paid at once from gems or knockout points. Init must
 * run before Show or Hide, since both use objects that Init creates.
 */
using System;
using JALRATRA;
using UnityEngine;
using UnityEngine.UI;

namespace JALRATRA
{
    /// <summary>
    /// Resolves every manager from AppJALRATRA in the constructor, so those services must already
    /// be registered when an instance is created.
    /// </summary>
    public class ShopAssetsPopup : UIElement
    {
        private IUIManager _uiManager;
        private ISoundManager _soundManager;
        private IInputManager _inputManager;
        private IDataManager _dataManager;
        private IPlayerManager _playerManager;
        private IInAppPurchasesManager _inAppManager;

        private GameObject _canvas;

        private GameObject _popup;
        private GameObject _popupPrefab;

        // asset packs
        private Button _buttonBuyAssetPack1;
        private Button _buttonBuyAssetPack2;
        private Button _buttonBuyAssetPack3;
        private Button _buttonBuyAssetPack4;

        // shield and health pack
        private Button _buttonBuyShieldHealthPack1;
        private Button _buttonBuyShieldHealthPack2;
        private Button _buttonBuyShieldHealthPack3;
        private Button _buttonBuyShieldHealthPack4;

        // gems pack
        private Button _buttonBuyGemsPack1;
        private Button _buttonBuyGemsPack2;
        private Button _buttonBuyGemsPack3;
        private Button _buttonBuyGemsPack4;

        //buttons
        private Button _buttonLeft;
        private Button _buttonRight;

        //toggles
        private Toggle _toogleAssets;
        private Toggle _toogleShopShieldHealth;
        private Toggle _toogleShopGems;

        //panels
        private GameObject _panelAssets;
        private GameObject _panelShopShieldHealth;
        private GameObject _panelShopGems;

        // texts for asset panel

        // base pack 1
        private Text _textPriceAssetPack1;
        /// <summary>
        /// Used only for the price label in FindItemsForAssetPanel. The purchase itself is
        /// identified by the SKU string passed in Init, not by this value.
        /// </summary>
        private float _priceAssetPack1 = 1.79f;
        private Text _textPack1Gems;
        private Text _textPack1Healths;
        private Text _textPack1Shields;
        /// <summary>
        /// The same pack amounts feed both the labels and the grant in BuyAssetsPack, so changing
        /// one field changes what is shown and what is given.
        /// </summary>
        private int _Pack1Gems = 150;
        private int _Pack1Healths = 10;
        private int _Pack1Shields = 10;

        //pack 2
        private Text _textPriceAssetPack2;
        private float _priceAssetPack2 = 7.49f;
        private Text _textPack2Gems;
        private Text _textPack2Healths;
        private Text _textPack2Shields;
        private int _Pack2Gems = 950;
        private int _Pack2Healths = 20;
        private int _Pack2Shields = 20;

        //pack 3
        private Text _textPriceAssetPack3;
        private float _priceAssetPack3 = 12.89f;
        private Text _textPack3Gems;
        private Text _textPack3Healths;
        private Text _textPack3Shields;
        private int _Pack3Gems = 2200;
        private int _Pack3Healths = 30;
        private int _Pack3Shields = 30;

        //pack 4
        private Text _textPriceAssetPack4;
        private float _priceAssetPack4 = 17.99f;
        private Text _textPack4Gems;
        private Text _textPack4Healths;
        private Text _textPack4Shields;
        private int _Pack4Gems = 4000;
        private int _Pack4Healths = 40;
        private int _Pack4Shields = 40;

        //texts for shield and health panel

        private Text _textPriceShieldHealthPackPack1;
        /// <summary>
        /// Evaluated once, as a field initializer, when the popup is constructed. For example, a
        /// multiplier of 2 gives 200 + 100 * 2 = 400 knockout points. Later changes to the
        /// multiplier do not update this price or its label.
        /// </summary>
        private int _priceShieldHealthPack1 = 200 + 100 * AppJALRATRA.Get<IPlayerManager>().GetBeltMultyple;

        private Text _textPriceShieldHealthPackPack2;

        /// <summary>
        /// Charged in gems, unlike packs 1 and 3, which are charged in knockout points. The boolean
        /// passed to BuyShieldHealthPack in Init selects the currency.
        /// </summary>
        private int _priceShieldHealthPack2 = 15;

        private Text _textPriceShieldHealthPackPack3;

        /// <summary>
        /// Like pack 1, this is fixed at construction. A multiplier of 2 gives 100 + 200 = 300
        /// knockout points.
        /// </summary>
        private int _priceShieldHealthPack3 = 100 + 100 * AppJALRATRA.Get<IPlayerManager>().GetBeltMultyple;

        private Text _textPriceShieldHealthPackPack4;

        private int _priceShieldHealthPack4 = 10;

        //texts for buy gems

        private Text _textPriceGemsPack1;
        /// <summary>
        /// Display prices only. The gem amounts granted (200, 500, 1000, 2500) are literals in
        /// Init's button handlers, not fields.
        /// </summary>
        private float _priceeGemsPack1 = 2.29f;

        private Text _textPriceGemsPack2;
        private float _priceeGemsPack2 = 4.99f;

        private Text _textPriceGemsPack3;
        private float _priceeGemsPack3 = 8.29f;

        private Text _textPriceGemsPack4;
        private float _priceeGemsPack4 = 14.99f;

        /// <summary>
        /// Runs before Init, so only the managers are ready here. The popup objects are still null
        /// at this point.
        /// </summary>
        public ShopAssetsPopup()
        {
            _uiManager = AppJALRATRA.Get<IUIManager>();
            _soundManager = AppJALRATRA.Get<ISoundManager>();
            _inputManager = AppJALRATRA.Get<IInputManager>();
            _dataManager = AppJALRATRA.Get<IDataManager>();
            _playerManager = AppJALRATRA.Get<IPlayerManager>();
            _inAppManager = AppJALRATRA.Get<IInAppPurchasesManager>();

            (_inputManager as InputManager).PlayerSwipeLeftEvent += OnClickRight;
            (_inputManager as InputManager).PlayerSwipeRightEvent += OnClickLeft;
        }

        /// <summary>
        /// Runs only when the garbage collector finalizes the object, so its removal of the swipe
        /// handlers happens at no set time.
        /// </summary>
        ~ShopAssetsPopup()
        {
            (_inputManager as InputManager).PlayerSwipeLeftEvent -= OnClickRight;
            (_inputManager as InputManager).PlayerSwipeRightEvent -= OnClickLeft;
        }

        /// <summary> initialize all resources for this asset pack popup </summary>
        public void Init()
        {
            // Finds an active object named Canvas. If there is none, _canvas is null and the
            // SetParent call below throws.
            _canvas = GameObject.Find("Canvas");

            _popupPrefab =
                Resources.Load("UI/PopUp/ShopAssetPacksPopup") as GameObject;
            _popup = UnityEngine.Object.Instantiate(_popupPrefab);
            // Passing false keeps the prefab's local layout values instead of preserving its world
            // position under the new parent.
            _popup.transform.SetParent(_canvas.transform, false);

            // Transform.Find returns null for a missing path, so a renamed child in the prefab
            // throws here when .gameObject is read.
            _panelAssets = _popup.transform.Find("Panel_Assets").gameObject;
            _panelShopShieldHealth = _popup.transform.Find("Panel_ShopShieldHealth").gameObject;
            _panelShopGems = _popup.transform.Find("Panel_ShopGems").gameObject;

            // Toggles 1, 2 and 3 map to the assets, shield/health and gems panels. OnClickLeft and
            // OnClickRight depend on this order.
            _toogleAssets =
                _popup.transform.Find("ToggleGroup_PointsThree/ToggleGroup_PointsThree/Toggle_Points1")
                    .GetComponent<Toggle>();

            _toogleShopShieldHealth =
                _popup.transform.Find("ToggleGroup_PointsThree/ToggleGroup_PointsThree/Toggle_Points2")
                    .GetComponent<Toggle>();

            _toogleShopGems =
                _popup.transform.Find("ToggleGroup_PointsThree/ToggleGroup_PointsThree/Toggle_Points3")
                    .GetComponent<Toggle>();

            _buttonRight = _popup.transform.Find("ArrowPanel/Botton_ArrowRight").GetComponent<Button>();
            _buttonLeft = _popup.transform.Find("ArrowPanel/Botton_ArrowLeft").GetComponent<Button>();

            // These lookups search inside the panel objects found above, so they must come after
            // those assignments.
            FindItemsForAssetPanel();
            FindItemsForShopHealthPanel();
            FindItemsForGemsPanel();

            // Reads the toggle's isOn property rather than the lambda parameter, and both hold the
            // same value when the event fires.
            _toogleAssets.onValueChanged.AddListener((bool isOn) =>
            {
                OnToogleValueChanged(_panelAssets, _toogleAssets.isOn);
            });
            _toogleShopShieldHealth.onValueChanged.AddListener((bool isOn) =>
            {
                OnToogleValueChanged(_panelShopShieldHealth, _toogleShopShieldHealth.isOn);
            });
            _toogleShopGems.onValueChanged.AddListener((bool isOn) =>
            {
                OnToogleValueChanged(_panelShopGems, _toogleShopGems.isOn);
            }
            );

            // The arrow buttons share the swipe handlers, so both inputs cycle panels in the same
            // ring.
            _buttonLeft.onClick.AddListener(() => { OnClickLeft(); });
            _buttonRight.onClick.AddListener(() => { OnClickRight(); });

            // Each asset pack button passes its SKU together with that pack's gem, health and
            // shield amounts. The reward is granted only inside the purchase callback.
            _buttonBuyAssetPack1.onClick.AddListener(() =>
            {
                BuyAssetsPack("com.sampleco.ringgame.assetpack1", _Pack1Gems, _Pack1Healths, _Pack1Shields);
            });
            _buttonBuyAssetPack2.onClick.AddListener(() =>
            {
                BuyAssetsPack("com.sampleco.ringgame.assetpack2", _Pack2Gems, _Pack2Healths, _Pack2Shields);
            });
            _buttonBuyAssetPack3.onClick.AddListener(() =>
            {
                BuyAssetsPack("com.sampleco.ringgame.assetpack3", _Pack3Gems, _Pack3Healths, _Pack3Shields);
            });
            _buttonBuyAssetPack4.onClick.AddListener(() =>
            {
                BuyAssetsPack("com.sampleco.ringgame.assetpack4", _Pack4Gems, _Pack4Healths, _Pack4Shields);
            });

            // BuyShieldHealthPack returns 0 when the balance is short, so the += adds nothing.
            // Player data is still saved in that case.
            _buttonBuyShieldHealthPack1.onClick.AddListener(() =>
            {
                // Pack 1 costs knockout points and adds one health boost, while pack 2 below costs
                // 15 gems and adds 20.
                _playerManager.GetAllHealthUp += BuyShieldHealthPack(false, _priceShieldHealthPack1, 1);
                _dataManager.SavePlayerData();
            });

            _buttonBuyShieldHealthPack2.onClick.AddListener(() =>
            {
                _playerManager.GetAllHealthUp += BuyShieldHealthPack(true, _priceShieldHealthPack2, 20);
                _dataManager.SavePlayerData();
            });

            _buttonBuyShieldHealthPack3.onClick.AddListener(() =>
            {
                // Same pattern as the health packs, but it adds to the shield count. Pack 3 adds 1
                // for knockout points and pack 4 adds 20 for 10 gems.
                _playerManager.GetAllShieldUp += BuyShieldHealthPack(false, _priceShieldHealthPack3, 1);
                _dataManager.SavePlayerData();
            });

            _buttonBuyShieldHealthPack4.onClick.AddListener(() =>
            {
                _playerManager.GetAllShieldUp += BuyShieldHealthPack(true, _priceShieldHealthPack4, 20);
                _dataManager.SavePlayerData();
            });

            _buttonBuyGemsPack1.onClick.AddListener(() =>
            {
                BuyGemsPack("com.sampleco.ringgame.200gems", 200);
            });
            _buttonBuyGemsPack2.onClick.AddListener(() =>
            {
                BuyGemsPack("com.sampleco.ringgame.500gems", 500);
            });
            _buttonBuyGemsPack3.onClick.AddListener(() =>
            {
                BuyGemsPack("com.sampleco.ringgame.1000gems", 1000);
            });
            _buttonBuyGemsPack4.onClick.AddListener(() =>
            {
                BuyGemsPack("com.sampleco.ringgame.2500gems", 2500);
            });


            // All panels start hidden. A panel only appears when its toggle turns on, which Show
            // forces. Hide here also drops the swipe handlers that the constructor added.
            _panelAssets.SetActive(false);
            _panelShopShieldHealth.SetActive(false);
            _panelShopGems.SetActive(false);
            Hide();
        }

        public void Update()
        {
        }

        /// <summary> show popup of asset packs</summary>
        public void Show()
        {
            // Calling Show twice without a Hide in between adds the swipe handlers twice, so one
            // swipe would then step two panels.
            _popup.SetActive(true);
            (_inputManager as InputManager).PlayerSwipeLeftEvent += OnClickRight;
            (_inputManager as InputManager).PlayerSwipeRightEvent += OnClickLeft;
            // Setting the toggle false and then true makes onValueChanged fire even if it was
            // already on. That guarantees the assets panel is made active and the click sound
            // plays each time the popup opens.
            _toogleAssets.isOn = false;
            _toogleAssets.isOn = true;

            ((InputManager)AppJALRATRA.Get<IInputManager>())._isInputEnabled = true;
        }

        /// <summary> hide popup of asset packs</summary>
        public void Hide()
        {
            // Panels keep their active state while hidden. Show resets the selection to the assets
            // panel.
            _popup.SetActive(false);
            (_inputManager as InputManager).PlayerSwipeLeftEvent -= OnClickRight;
            (_inputManager as InputManager).PlayerSwipeRightEvent -= OnClickLeft;
        }

        private void OnClickLeft()
        {
            // Steps backward through the ring: assets goes to gems, shield/health goes to assets,
            // and gems goes to shield/health. Only the next toggle is turned on here, and the
            // current panel is hidden only if its own toggle receives an off change. If no toggle
            // is on, nothing happens.
            if (_toogleAssets.isOn)
            {
                _toogleShopGems.isOn = true;
            }
            else if (_toogleShopShieldHealth.isOn)
            {
                _toogleAssets.isOn = true;
            }
            else if (_toogleShopGems.isOn)
            {
                _toogleShopShieldHealth.isOn = true;
            }
        }

        /// <summary>
        /// Steps forward: assets goes to shield/health, then to gems, then back to assets. The same
        /// selection rules as OnClickLeft apply.
        /// </summary>
        private void OnClickRight()
        {
            if (_toogleAssets.isOn)
            {
                _toogleShopShieldHealth.isOn = true;
            }
            else if (_toogleShopShieldHealth.isOn)
            {
                _toogleShopGems.isOn = true;
            }
            else if (_toogleShopGems.isOn)
            {
                _toogleAssets.isOn = true;
            }
        }

        /// <summary>
        /// The click sound plays only when a panel turns on, so a switch between panels makes one
        /// sound, not two. A null panel is ignored.
        /// </summary>
        private void OnToogleValueChanged(GameObject panel, bool isOn)
        {
            // play sound
            if (panel != null)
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

        private void FindItemsForAssetPanel()
        {
            _buttonBuyAssetPack1 =
                _panelAssets.transform.Find("Panel_Gems/Panel_AssetPack1/Button_Buy").GetComponent<Button>();
            _buttonBuyAssetPack2 =
                _panelAssets.transform.Find("Panel_Gems/Panel_AssetPack2/Button_Buy").GetComponent<Button>();
            _buttonBuyAssetPack3 =
                _panelAssets.transform.Find("Panel_Gems/Panel_AssetPack3/Button_Buy").GetComponent<Button>();
            _buttonBuyAssetPack4 =
                _panelAssets.transform.Find("Panel_Gems/Panel_AssetPack4/Button_Buy").GetComponent<Button>();

            _textPriceAssetPack1 = _panelAssets.transform.Find("Panel_Gems/Panel_AssetPack1/Button_Buy/Text_Price")
                .GetComponent<Text>();
            _textPriceAssetPack2 = _panelAssets.transform.Find("Panel_Gems/Panel_AssetPack2/Button_Buy/Text_Price")
                .GetComponent<Text>();
            _textPriceAssetPack3 = _panelAssets.transform.Find("Panel_Gems/Panel_AssetPack3/Button_Buy/Text_Price")
                .GetComponent<Text>();
            _textPriceAssetPack4 = _panelAssets.transform.Find("Panel_Gems/Panel_AssetPack4/Button_Buy/Text_Price")
                .GetComponent<Text>();


            //asset panel
            _textPack1Gems = _panelAssets.transform.Find("Panel_Gems/Panel_AssetPack1/Text_GemsValue")
                .GetComponent<Text>();
            _textPack1Healths = _panelAssets.transform.Find("Panel_Gems/Panel_AssetPack1/Text_HealthsValue")
                .GetComponent<Text>();
            _textPack1Shields = _panelAssets.transform.Find("Panel_Gems/Panel_AssetPack1/Text_ShieldValue")
                .GetComponent<Text>();

            _textPack2Gems = _panelAssets.transform.Find("Panel_Gems/Panel_AssetPack2/Text_GemsValue")
                .GetComponent<Text>();
            _textPack2Healths = _panelAssets.transform.Find("Panel_Gems/Panel_AssetPack2/Text_HealthsValue")
                .GetComponent<Text>();
            _textPack2Shields = _panelAssets.transform.Find("Panel_Gems/Panel_AssetPack2/Text_ShieldValue")
                .GetComponent<Text>();

            _textPack3Gems = _panelAssets.transform.Find("Panel_Gems/Panel_AssetPack3/Text_GemsValue")
                .GetComponent<Text>();
            _textPack3Healths = _panelAssets.transform.Find("Panel_Gems/Panel_AssetPack3/Text_HealthsValue")
                .GetComponent<Text>();
            _textPack3Shields = _panelAssets.transform.Find("Panel_Gems/Panel_AssetPack3/Text_ShieldValue")
                .GetComponent<Text>();

            _textPack4Gems = _panelAssets.transform.Find("Panel_Gems/Panel_AssetPack4/Text_GemsValue")
                .GetComponent<Text>();
            _textPack4Healths = _panelAssets.transform.Find("Panel_Gems/Panel_AssetPack4/Text_HealthsValue")
                .GetComponent<Text>();
            _textPack4Shields = _panelAssets.transform.Find("Panel_Gems/Panel_AssetPack4/Text_ShieldValue")
                .GetComponent<Text>();

            // The amount labels are filled once here from the pack fields. They are not refreshed
            // afterward.
            _textPack1Gems.text = _Pack1Gems.ToString();
            _textPack1Healths.text = _Pack1Healths.ToString();
            _textPack1Shields.text = _Pack1Shields.ToString();
            _textPack2Gems.text = _Pack2Gems.ToString();
            _textPack2Healths.text = _Pack2Healths.ToString();
            _textPack2Shields.text = _Pack2Shields.ToString();
            _textPack3Gems.text = _Pack3Gems.ToString();
            _textPack3Healths.text = _Pack3Healths.ToString();
            _textPack3Shields.text = _Pack3Shields.ToString();
            _textPack4Gems.text = _Pack4Gems.ToString();
            _textPack4Healths.text = _Pack4Healths.ToString();
            _textPack4Shields.text = _Pack4Shields.ToString();

            // Concatenating a float uses its default string form, so 1.79f is shown as the pound
            // sign, a space and 1.79, using the current culture's decimal separator.
            _textPriceAssetPack1.text = "£ " + _priceAssetPack1;
            _textPriceAssetPack2.text = "£ " + _priceAssetPack2;
            _textPriceAssetPack3.text = "£ " + _priceAssetPack3;
            _textPriceAssetPack4.text = "£ " + _priceAssetPack4;
        }

        private void BuyAssetsPack(string SKU, int gems, int healthUp, int shieldUp)
        {
            // The click plays before the purchase starts, whether or not the purchase later
            // completes.
            _soundManager.PlaySound(Enumerators.SoundCode.CLICK, false);
            // Gems, shields and health are added and saved only when PurchaseProduct invokes this
            // callback. The skuname and price arguments are ignored.
            _inAppManager.GetInstance.PurchaseProduct(SKU, (skuname, price) =>
            {
                _playerManager.ChangeGems(gems);
                _playerManager.GetAllShieldUp += shieldUp;
                _playerManager.GetAllHealthUp += healthUp;
                _dataManager.SavePlayerData();
            });
        }

        private void FindItemsForShopHealthPanel()
        {
            _buttonBuyShieldHealthPack1 =
                _panelShopShieldHealth.transform.Find("Panel_Gems/Panel_GamesItem1/Button_PayNow")
                    .GetComponent<Button>();
            _buttonBuyShieldHealthPack2 =
                _panelShopShieldHealth.transform.Find("Panel_Gems/Panel_GamesItem2/Button_PayNow")
                    .GetComponent<Button>();
            _buttonBuyShieldHealthPack3 =
                _panelShopShieldHealth.transform.Find("Panel_Gems/Panel_GamesItem3/Button_PayNow")
                    .GetComponent<Button>();
            _buttonBuyShieldHealthPack4 =
                _panelShopShieldHealth.transform.Find("Panel_Gems/Panel_GamesItem4/Button_PayNow")
                    .GetComponent<Button>();

            // Despite the Text_GemsScore path, these labels show each pack's price, whether that
            // price is in knockout points or in gems.
            _textPriceShieldHealthPackPack1 = _panelShopShieldHealth.transform
                .Find("Panel_Gems/Panel_GamesItem1/Text_GemsScore").GetComponent<Text>();
            _textPriceShieldHealthPackPack2 = _panelShopShieldHealth.transform
                .Find("Panel_Gems/Panel_GamesItem2/Text_GemsScore").GetComponent<Text>();
            _textPriceShieldHealthPackPack3 = _panelShopShieldHealth.transform
                .Find("Panel_Gems/Panel_GamesItem3/Text_GemsScore").GetComponent<Text>();
            _textPriceShieldHealthPackPack4 = _panelShopShieldHealth.transform
                .Find("Panel_Gems/Panel_GamesItem4/Text_GemsScore").GetComponent<Text>();

            _textPriceShieldHealthPackPack1.text = _priceShieldHealthPack1.ToString();
            _textPriceShieldHealthPackPack2.text = _priceShieldHealthPack2.ToString();
            _textPriceShieldHealthPackPack3.text = _priceShieldHealthPack3.ToString();
            _textPriceShieldHealthPackPack4.text = _priceShieldHealthPack4.ToString();
        }

        /// <summary>
        /// Charges itemPrice from gems when isForGems is true, and from knockout points when it is
        /// false. It returns addCount only when the balance covers the price; the balance may drop
        /// to exactly zero. Otherwise it returns 0. The caller adds the result to the boost count
        /// and then saves.
        /// </summary>
        private int BuyShieldHealthPack(bool isForGems, int itemPrice, int addCount)
        {
            _soundManager.PlaySound(Enumerators.SoundCode.CLICK, false);
            // Stays 0 unless a balance check passes. For example, with 250 knockout points and a
            // price of 400, no points are deducted and 0 is returned.
            int result = 0;
            if (isForGems)
            {
                // The check uses >=, so a balance equal to the price is enough to buy.
                if (_playerManager.GetGems >= itemPrice)
                {
                    _playerManager.ChangeGems(-itemPrice);
                    result = addCount;
                }
            }
            else if (_playerManager.GetKo >= itemPrice)
            {
                _playerManager.ChangeKO(-itemPrice);
                result = addCount;
            }
            return result;
        }

        private void FindItemsForGemsPanel()
        {
            _buttonBuyGemsPack1 =
                _panelShopGems.transform.Find("Panel_Settings/Panel_GamesItem1/Button_Buy").GetComponent<Button>();
            _buttonBuyGemsPack2 =
                _panelShopGems.transform.Find("Panel_Settings/Panel_GamesItem2/Button_Buy").GetComponent<Button>();
            _buttonBuyGemsPack3 =
                _panelShopGems.transform.Find("Panel_Settings/Panel_GamesItem3/Button_Buy").GetComponent<Button>();
            _buttonBuyGemsPack4 =
                _panelShopGems.transform.Find("Panel_Settings/Panel_GamesItem4/Button_Buy").GetComponent<Button>();

            _textPriceGemsPack1 = _panelShopGems.transform.Find("Panel_Settings/Panel_GamesItem1/Button_Buy/Text_Price")
                .GetComponent<Text>();
            _textPriceGemsPack2 = _panelShopGems.transform.Find("Panel_Settings/Panel_GamesItem2/Button_Buy/Text_Price")
                .GetComponent<Text>();
            _textPriceGemsPack3 = _panelShopGems.transform.Find("Panel_Settings/Panel_GamesItem3/Button_Buy/Text_Price")
                .GetComponent<Text>();
            _textPriceGemsPack4 = _panelShopGems.transform.Find("Panel_Settings/Panel_GamesItem4/Button_Buy/Text_Price")
                .GetComponent<Text>();

            // Uses the same float-to-text formatting as the asset pack prices, so 4.99f is shown
            // as the pound sign, a space and 4.99.
            _textPriceGemsPack1.text = "£ " + _priceeGemsPack1;
            _textPriceGemsPack2.text = "£ " + _priceeGemsPack2;
            _textPriceGemsPack3.text = "£ " + _priceeGemsPack3;
            _textPriceGemsPack4.text = "£ " + _priceeGemsPack4;
        }

        private void BuyGemsPack(string SKU, int gems)
        {
            _soundManager.PlaySound(Enumerators.SoundCode.CLICK, false);
            // The gems are granted and saved only inside the callback, so nothing changes until
            // PurchaseProduct invokes it.
            _inAppManager.GetInstance.PurchaseProduct(SKU, (skuname, price) =>
            {
                _playerManager.ChangeGems(gems);
                _dataManager.SavePlayerData();
            });
        }
    }
}
