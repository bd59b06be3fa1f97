/*
 * Builds and drives a loadout popup in which the player buys or equips outfits for the loadout
 * character model. Init instantiates the popup prefab under the scene canvas, looks up every buy
 * and select button by hierarchy path, wires their clicks, refreshes the button states once and
 * then hides the popup, so it must run before Show or Hide. Show refreshes the same state on each
 * opening: level thresholds decide which belt buy buttons respond, ownership flags from the data
 * manager swap buy buttons for select buttons, and the current texture index places a selection
 * marker. Buy clicks hand a panel and slot number to the player manager and open the shop popup,
 * while select clicks change the model's texture, move the marker and save player data. Belt slots
 * 0 to 5 map to texture indices 0 to 5 and item slots 1 to 5 to indices 6 to 10.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace JALRATRA
{
    public class LoadOutClothesPopup : UIElement
    {
        /// <summary>
        /// Services are fetched once in the constructor and kept for the popup's lifetime; the
        /// input manager is instead fetched on each Show.
        /// </summary>
        private IUIManager _uiManager;
        private ISoundManager _soundManager;
        private IStateManager _stateManager;
        private IPlayerManager _playerManager;
        private IDataManager _dataManager;

        /// <summary>
        /// Scene references filled in by Init; all are null until Init has run.
        /// </summary>
        private GameObject _canvas;
        private GameObject _popup;
        private GameObject _popupPrefab;
        /// <summary>
        /// The loadout character whose skinned mesh texture OnClickSelect replaces.
        /// </summary>
        private GameObject _player;

        private Button _buttonNext;

        /// <summary>
        /// Belt buy buttons start at slot 1, because belt slot 0 has only a select button.
        /// </summary>
        private Button _buttonBeltClothesBuy1;
        private Button _buttonBeltClothesBuy2;
        private Button _buttonBeltClothesBuy3;
        private Button _buttonBeltClothesBuy4;
        private Button _buttonBeltClothesBuy5;

        /// <summary>
        /// Belt select buttons cover slots 0 to 5 and pass texture indices 0 to 5 unchanged.
        /// </summary>
        private Button _buttonBeltClothesSelect0;
        private Button _buttonBeltClothesSelect1;
        private Button _buttonBeltClothesSelect2;
        private Button _buttonBeltClothesSelect3;
        private Button _buttonBeltClothesSelect4;
        private Button _buttonBeltClothesSelect5;

        /// <summary>
        /// Item slots 1 to 5 each have a buy and a select button.
        /// </summary>
        private Button _buttonItemClothesBuy1;
        private Button _buttonItemClothesBuy2;
        private Button _buttonItemClothesBuy3;
        private Button _buttonItemClothesBuy4;
        private Button _buttonItemClothesBuy5;

        /// <summary>
        /// Item select buttons pass texture indices offset by 5, so item slot 1 is texture 6 and
        /// slot 5 is texture 10.
        /// </summary>
        private Button _buttonItemClothesSelect1;
        private Button _buttonItemClothesSelect2;
        private Button _buttonItemClothesSelect3;
        private Button _buttonItemClothesSelect4;
        private Button _buttonItemClothesSelect5;

        /// <summary>
        /// Single marker image that is reparented under whichever slot holds the current texture.
        /// </summary>
        private Image _imageSelect;


        /// <summary>
        /// Pulls the five services from AppJALRATRA; no scene objects are touched here, which is
        /// left to Init.
        /// </summary>
        public LoadOutClothesPopup() 
        {
            _stateManager = AppJALRATRA.Get<IStateManager>();
            _uiManager = AppJALRATRA.Get<IUIManager>();
            _soundManager = AppJALRATRA.Get<ISoundManager>();
            _playerManager = AppJALRATRA.Get<IPlayerManager>();
            _dataManager = AppJALRATRA.Get<IDataManager>();
        }

        /// <summary>
        /// One-time setup: loads the prefab, finds scene objects, wires listeners and applies the
        /// first refresh. Calling it again would instantiate a second popup and overwrite the
        /// stored references.
        /// </summary>
        public void Init() 
        {
            // Resources.Load returns null if no prefab exists at this path, and the following
            // Instantiate would then fail.
            _popupPrefab = Resources.Load<GameObject>("UI/PopUp/LoadOutClothesPopup");
            _canvas = GameObject.Find("Canvas");

            // Parenting with worldPositionStays false keeps the prefab's own RectTransform layout
            // relative to the canvas instead of its world position.
            _popup = GameObject.Instantiate(_popupPrefab);
            _popup.transform.SetParent(_canvas.transform, false);

            // Every lookup below goes by exact child path inside the prefab, so renaming a child
            // there breaks the matching Find here.
            _buttonNext = _popup.transform.Find("Buttom_Next").GetComponent<Button>();

            // Found by name in the whole scene rather than inside the popup, so the character must
            // already exist when Init runs.
            _player = GameObject.Find("BelvitoLoadout_NewBelvito");

            // Belt slot N uses path ContantContainerL/Belt_ClothesN, and item slot N uses
            // ContantContainerR/Item_ClothesN.
            _buttonBeltClothesBuy1 = _popup.transform.Find("ContantContainerL/Belt_Clothes1/Button_Buy").GetComponent<Button>();
            _buttonBeltClothesBuy2 = _popup.transform.Find("ContantContainerL/Belt_Clothes2/Button_Buy").GetComponent<Button>();
            _buttonBeltClothesBuy3 = _popup.transform.Find("ContantContainerL/Belt_Clothes3/Button_Buy").GetComponent<Button>();
            _buttonBeltClothesBuy4 = _popup.transform.Find("ContantContainerL/Belt_Clothes4/Button_Buy").GetComponent<Button>();
            _buttonBeltClothesBuy5 = _popup.transform.Find("ContantContainerL/Belt_Clothes5/Button_Buy").GetComponent<Button>();

            _buttonBeltClothesSelect0 = _popup.transform.Find("ContantContainerL/Belt_Clothes0/Button_Select").GetComponent<Button>();
            _buttonBeltClothesSelect1 = _popup.transform.Find("ContantContainerL/Belt_Clothes1/Button_Select").GetComponent<Button>();
            _buttonBeltClothesSelect2 = _popup.transform.Find("ContantContainerL/Belt_Clothes2/Button_Select").GetComponent<Button>();
            _buttonBeltClothesSelect3 = _popup.transform.Find("ContantContainerL/Belt_Clothes3/Button_Select").GetComponent<Button>();
            _buttonBeltClothesSelect4 = _popup.transform.Find("ContantContainerL/Belt_Clothes4/Button_Select").GetComponent<Button>();
            _buttonBeltClothesSelect5 = _popup.transform.Find("ContantContainerL/Belt_Clothes5/Button_Select").GetComponent<Button>();

            _buttonItemClothesBuy1 = _popup.transform.Find("ContantContainerR/Item_Clothes1/Button_Buy").GetComponent<Button>();
            _buttonItemClothesBuy2 = _popup.transform.Find("ContantContainerR/Item_Clothes2/Button_Buy").GetComponent<Button>();
            _buttonItemClothesBuy3 = _popup.transform.Find("ContantContainerR/Item_Clothes3/Button_Buy").GetComponent<Button>();
            _buttonItemClothesBuy4 = _popup.transform.Find("ContantContainerR/Item_Clothes4/Button_Buy").GetComponent<Button>();
            _buttonItemClothesBuy5 = _popup.transform.Find("ContantContainerR/Item_Clothes5/Button_Buy").GetComponent<Button>();

            _buttonItemClothesSelect1 = _popup.transform.Find("ContantContainerR/Item_Clothes1/Button_Select").GetComponent<Button>();
            _buttonItemClothesSelect2 = _popup.transform.Find("ContantContainerR/Item_Clothes2/Button_Select").GetComponent<Button>();
            _buttonItemClothesSelect3 = _popup.transform.Find("ContantContainerR/Item_Clothes3/Button_Select").GetComponent<Button>();
            _buttonItemClothesSelect4 = _popup.transform.Find("ContantContainerR/Item_Clothes4/Button_Select").GetComponent<Button>();
            _buttonItemClothesSelect5 = _popup.transform.Find("ContantContainerR/Item_Clothes5/Button_Select").GetComponent<Button>();

            // The marker starts as a direct child of the popup root and is moved under a slot by
            // CheckIfTextureWasSet or OnClickSelect.
            _imageSelect = _popup.transform.Find("Image_CircleSelect").GetComponent<Image>();

            // Each lambda captures a fixed slot number and shop panel, so the shop popup learns
            // which belt or item tab and which slot to open.
            _buttonBeltClothesBuy1.onClick.AddListener(() => { OnClickBuy(1, Enumerators.UIElementEnum.POPUP_SHOP_BELTS); });
            _buttonBeltClothesBuy2.onClick.AddListener(() => { OnClickBuy(2, Enumerators.UIElementEnum.POPUP_SHOP_BELTS); });
            _buttonBeltClothesBuy3.onClick.AddListener(() => { OnClickBuy(3, Enumerators.UIElementEnum.POPUP_SHOP_BELTS); });
            _buttonBeltClothesBuy4.onClick.AddListener(() => { OnClickBuy(4, Enumerators.UIElementEnum.POPUP_SHOP_BELTS); });
            _buttonBeltClothesBuy5.onClick.AddListener(() => { OnClickBuy(5, Enumerators.UIElementEnum.POPUP_SHOP_BELTS); });

            // The button itself is passed along so the marker can be reparented under that
            // button's slot container.
            _buttonBeltClothesSelect0.onClick.AddListener(() => { OnClickSelect(_buttonBeltClothesSelect0, 0); });
            _buttonBeltClothesSelect1.onClick.AddListener(() => { OnClickSelect(_buttonBeltClothesSelect1, 1); });
            _buttonBeltClothesSelect2.onClick.AddListener(() => { OnClickSelect(_buttonBeltClothesSelect2, 2); });
            _buttonBeltClothesSelect3.onClick.AddListener(() => { OnClickSelect(_buttonBeltClothesSelect3, 3); });
            _buttonBeltClothesSelect4.onClick.AddListener(() => { OnClickSelect(_buttonBeltClothesSelect4, 4); });
            _buttonBeltClothesSelect5.onClick.AddListener(() => { OnClickSelect(_buttonBeltClothesSelect5, 5); });

            _buttonItemClothesBuy1.onClick.AddListener(() => { OnClickBuy(1, Enumerators.UIElementEnum.POPUP_SHOP_ITEMS); });
            _buttonItemClothesBuy2.onClick.AddListener(() => { OnClickBuy(2, Enumerators.UIElementEnum.POPUP_SHOP_ITEMS); });
            _buttonItemClothesBuy3.onClick.AddListener(() => { OnClickBuy(3, Enumerators.UIElementEnum.POPUP_SHOP_ITEMS); });
            _buttonItemClothesBuy4.onClick.AddListener(() => { OnClickBuy(4, Enumerators.UIElementEnum.POPUP_SHOP_ITEMS); });
            _buttonItemClothesBuy5.onClick.AddListener(() => { OnClickBuy(5, Enumerators.UIElementEnum.POPUP_SHOP_ITEMS); });

            // Item select clicks pass 6 to 10, which matches the case order in
            // CheckIfTextureWasSet and the indexing into GetPlayerTextures.
            _buttonItemClothesSelect1.onClick.AddListener(() => { OnClickSelect(_buttonItemClothesSelect1, 6); });
            _buttonItemClothesSelect2.onClick.AddListener(() => { OnClickSelect(_buttonItemClothesSelect2, 7); });
            _buttonItemClothesSelect3.onClick.AddListener(() => { OnClickSelect(_buttonItemClothesSelect3, 8); });
            _buttonItemClothesSelect4.onClick.AddListener(() => { OnClickSelect(_buttonItemClothesSelect4, 9); });
            _buttonItemClothesSelect5.onClick.AddListener(() => { OnClickSelect(_buttonItemClothesSelect5, 10); });

            _buttonNext.onClick.AddListener(() => { OnClickNext(); });

            // The marker is hidden here, but CheckIfTextureWasSet below shows it again and places
            // it for the current texture.
            _imageSelect.gameObject.SetActive(false);

            // The three refresh steps run here so the popup's state matches the saved data, and
            // run again in Show because level and purchases can change between openings.
            SetButtonsInteractible();
            CheckIfItemsBuyed();
            CheckIfTextureWasSet();

            // The popup starts hidden; it becomes visible only through Show.
            Hide();
        }

        /// <summary>
        /// Has an empty body; this popup does no per-frame work.
        /// </summary>
        public void Update() 
        {
        }

        /// <summary>
        /// Makes the popup visible, sets the back button state to MENU and switches off the input
        /// manager's input flag by casting both services to their concrete classes, then refreshes
        /// the buttons and the marker.
        /// </summary>
        public void Show() 
        {
            _popup.SetActive(true);
            (_stateManager as StateManager).backButtonState = Enumerators.BackButtonState.MENU;
            (AppJALRATRA.Get<IInputManager>() as InputManager)._isInputEnabled = false;
            SetButtonsInteractible();
            CheckIfItemsBuyed();
            CheckIfTextureWasSet();
        }        

        /// <summary>
        /// Deactivates only the popup object; listeners and cached references stay, so a later Show
        /// reuses them.
        /// </summary>
        public void Hide() 
        {
            _popup.SetActive(false);
        }

        /// <summary>
        /// Gates the belt buy buttons on player level: first all five are disabled, then each one
        /// whose threshold is reached is enabled again. Example: at level 12, slots 1 and 2
        /// (thresholds 5 and 10) respond and slots 3 to 5 stay disabled.
        /// </summary>
        private void SetButtonsInteractible() 
        {
            // Disabling all five first means a button is only left interactable if the current
            // level still qualifies on this refresh.
            _buttonBeltClothesBuy1.interactable = false;
            _buttonBeltClothesBuy2.interactable = false;
            _buttonBeltClothesBuy3.interactable = false;
            _buttonBeltClothesBuy4.interactable = false;
            _buttonBeltClothesBuy5.interactable = false;

            // Thresholds rise in steps of 5 from 5 to 25, and each check stands alone, so several
            // buttons can unlock on one call.
            if (_playerManager.GetLevel >= 5)
            {
                _buttonBeltClothesBuy1.interactable = true;
                // Unlocking also swaps the button's child texts: Text_Buy is shown while
                // Text_Unlok and Text_UnlokScore are hidden. Nothing here shows them again.
                _buttonBeltClothesBuy1.transform.Find("Text_Buy").gameObject.SetActive(true);
                _buttonBeltClothesBuy1.transform.Find("Text_Unlok").gameObject.SetActive(false);
                _buttonBeltClothesBuy1.transform.Find("Text_UnlokScore").gameObject.SetActive(false);
            }
            if (_playerManager.GetLevel >= 10)
            {
                _buttonBeltClothesBuy2.interactable = true;
                _buttonBeltClothesBuy2.transform.Find("Text_Buy").gameObject.SetActive(true);
                _buttonBeltClothesBuy2.transform.Find("Text_Unlok").gameObject.SetActive(false);
                _buttonBeltClothesBuy2.transform.Find("Text_UnlokScore").gameObject.SetActive(false);
            }
            if (_playerManager.GetLevel >= 15)
            {
                _buttonBeltClothesBuy3.interactable = true;
                _buttonBeltClothesBuy3.transform.Find("Text_Buy").gameObject.SetActive(true);
                _buttonBeltClothesBuy3.transform.Find("Text_Unlok").gameObject.SetActive(false);
                _buttonBeltClothesBuy3.transform.Find("Text_UnlokScore").gameObject.SetActive(false);
            }
            if (_playerManager.GetLevel >= 20)
            {
                _buttonBeltClothesBuy4.interactable = true;
                _buttonBeltClothesBuy4.transform.Find("Text_Buy").gameObject.SetActive(true);
                _buttonBeltClothesBuy4.transform.Find("Text_Unlok").gameObject.SetActive(false);
                _buttonBeltClothesBuy4.transform.Find("Text_UnlokScore").gameObject.SetActive(false);
            }
            if (_playerManager.GetLevel >= 25)
            {
                _buttonBeltClothesBuy5.interactable = true;
                _buttonBeltClothesBuy5.transform.Find("Text_Buy").gameObject.SetActive(true);
                _buttonBeltClothesBuy5.transform.Find("Text_Unlok").gameObject.SetActive(false);
                _buttonBeltClothesBuy5.transform.Find("Text_UnlokScore").gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Moves to the next loadout step by hiding this popup and opening the powerup loadout
        /// popup before the click sound plays.
        /// </summary>
        private void OnClickNext() 
        {
            Hide();
            _uiManager.ShowPopup(Enumerators.UIElementEnum.POPUP_LOADOUT_POWERUP);

            _soundManager.PlaySound(Enumerators.SoundCode.CLICK, false);
        }

        /// <summary>
        /// Swaps buy buttons for select buttons on owned slots. A belt slot counts as owned only
        /// when all three of its pieces (gloves, shoes and trousers of that colour) are owned,
        /// while each item slot depends on a single skin flag. Example: owning only the red gloves
        /// and shoes leaves belt slot 1 showing its buy button.
        /// </summary>
        public void CheckIfItemsBuyed() 
        {
            // The method only hides buy buttons and shows select buttons; an unowned slot keeps
            // whatever active state its buttons already have in the prefab.
            if (_dataManager.PlayerInfo.isGetRedGlowes && _dataManager.PlayerInfo.isGetRedShoes && _dataManager.PlayerInfo.isGetRedTrousers)
            {
                _buttonBeltClothesBuy1.gameObject.SetActive(false);
                _buttonBeltClothesSelect1.gameObject.SetActive(true);
            }
            if (_dataManager.PlayerInfo.isGetBlueGlowes && _dataManager.PlayerInfo.isGetBlueShoes && _dataManager.PlayerInfo.isGetBlueTrousers)
            {
                _buttonBeltClothesBuy2.gameObject.SetActive(false);
                _buttonBeltClothesSelect2.gameObject.SetActive(true);
            }
            if (_dataManager.PlayerInfo.isGetYellowGlowes && _dataManager.PlayerInfo.isGetYellowShoes && _dataManager.PlayerInfo.isGetYellowTrousers)
            {
                _buttonBeltClothesBuy3.gameObject.SetActive(false);
                _buttonBeltClothesSelect3.gameObject.SetActive(true);
            }
            if (_dataManager.PlayerInfo.isGetWhiteGlowes && _dataManager.PlayerInfo.isGetWhiteShoes && _dataManager.PlayerInfo.isGetWhiteTrousers)
            {
                _buttonBeltClothesBuy4.gameObject.SetActive(false);
                _buttonBeltClothesSelect4.gameObject.SetActive(true);
            }
            if (_dataManager.PlayerInfo.isGetGreenGlowes && _dataManager.PlayerInfo.isGetGreenShoes && _dataManager.PlayerInfo.isGetGreenTrousers)
            {
                _buttonBeltClothesBuy5.gameObject.SetActive(false);
                _buttonBeltClothesSelect5.gameObject.SetActive(true);
            }
            // Item slots 1 to 5 check one skin flag each, in the same order as the item select
            // buttons.
            if (_dataManager.PlayerInfo.isGetArgeelaSkin)
            {
                _buttonItemClothesBuy1.gameObject.SetActive(false);
                _buttonItemClothesSelect1.gameObject.SetActive(true);
            }
            if (_dataManager.PlayerInfo.isGetSuperShaolinSkin)
            {
                _buttonItemClothesBuy2.gameObject.SetActive(false);
                _buttonItemClothesSelect2.gameObject.SetActive(true);
            }
            if (_dataManager.PlayerInfo.isGetKingSkin)
            {
                _buttonItemClothesBuy3.gameObject.SetActive(false);
                _buttonItemClothesSelect3.gameObject.SetActive(true);
            }
            if (_dataManager.PlayerInfo.isGetFutureSkin)
            {
                _buttonItemClothesBuy4.gameObject.SetActive(false);
                _buttonItemClothesSelect4.gameObject.SetActive(true);
            }
            if (_dataManager.PlayerInfo.isGetLavaSkin)
            {
                _buttonItemClothesBuy5.gameObject.SetActive(false);
                _buttonItemClothesSelect5.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Opens the shop for one slot: the popup hides itself, stores the shop panel and slot
        /// number on the player manager, then opens the shop popup, which can read them from there.
        /// </summary>
        private void OnClickBuy(int panelNumber, Enumerators.UIElementEnum panel) 
        {
            _soundManager.PlaySound(Enumerators.SoundCode.CLICK, false);
            Hide();
            // Both values are set before ShowPopup so they are already in place when the shop
            // popup opens.
            _playerManager.GetShopElement = panel;
            _playerManager.GetPanelNumber = panelNumber;
            _uiManager.ShowPopup(Enumerators.UIElementEnum.POPUP_SHOP);
        }

        /// <summary>
        /// Equips a texture: shows the marker under the clicked slot, records the index on the
        /// player manager, applies that texture to the character's skinned mesh and saves player
        /// data.
        /// </summary>
        private void OnClickSelect(Button button, int textureNum) 
        {
            _soundManager.PlaySound(Enumerators.SoundCode.CLICK, false);
            _imageSelect.gameObject.SetActive(true);
            // Parenting with worldPositionStays false and then zeroing localPosition centres the
            // marker on the slot container's origin rather than keeping its old screen spot.
            _imageSelect.transform.SetParent(button.transform.parent, false);
            _imageSelect.transform.localPosition = Vector3.zero;

            // The index is stored before saving, so SavePlayerData can persist the new choice and
            // CheckIfTextureWasSet finds it on the next Show.
            _playerManager.GetCurrentTexture = textureNum;
            // The mesh is found by its full rig path under the character, and textureNum indexes
            // GetPlayerTextures directly, so that list's order must match the 0 to 10 slot
            // numbering.
            _player.transform.Find("BelvitoNew_LowRes:Belvito_Rig_TopNode_g/BelvitoNew_LowRes:Belvito/BelvitoNew_LowRes:ZBrushPolyMesh3D").GetComponent<SkinnedMeshRenderer>().material.mainTexture = _playerManager.GetPlayerTextures[textureNum];
            _dataManager.SavePlayerData();
        }

        /// <summary>
        /// Puts the marker on the slot that matches the player manager's current texture index,
        /// using the same 0 to 10 mapping as the select listeners.
        /// </summary>
        private void CheckIfTextureWasSet() 
        {
            // The marker is made visible before the switch, so an index outside 0 to 10 leaves it
            // visible under its previous parent.
            _imageSelect.gameObject.SetActive(true);

            // Cases 0 to 5 are belt slots 0 to 5, and cases 6 to 10 are item slots 1 to 5.
            switch (_playerManager.GetCurrentTexture)
            {
                case 0:
                _imageSelect.transform.SetParent(_buttonBeltClothesSelect0.transform.parent, false);
                _imageSelect.transform.localPosition = Vector3.zero;
                break;

                case 1:
                _imageSelect.transform.SetParent(_buttonBeltClothesSelect1.transform.parent, false);
                _imageSelect.transform.localPosition = Vector3.zero;
                break;

                case 2:
                _imageSelect.transform.SetParent(_buttonBeltClothesSelect2.transform.parent, false);
                _imageSelect.transform.localPosition = Vector3.zero;
                break;

                case 3:
                _imageSelect.transform.SetParent(_buttonBeltClothesSelect3.transform.parent, false);
                _imageSelect.transform.localPosition = Vector3.zero;
                break;

                case 4:
                _imageSelect.transform.SetParent(_buttonBeltClothesSelect4.transform.parent, false);
                _imageSelect.transform.localPosition = Vector3.zero;
                break;

                case 5:
                _imageSelect.transform.SetParent(_buttonBeltClothesSelect5.transform.parent, false);
                _imageSelect.transform.localPosition = Vector3.zero;
                break;

                // From here on, item slot N is case N + 5; for example, texture 8 places the
                // marker under item slot 3.
                case 6:
                _imageSelect.transform.SetParent(_buttonItemClothesSelect1.transform.parent, false);
                _imageSelect.transform.localPosition = Vector3.zero;
                break;

                case 7:
                _imageSelect.transform.SetParent(_buttonItemClothesSelect2.transform.parent, false);
                _imageSelect.transform.localPosition = Vector3.zero;
                break;

                case 8:
                _imageSelect.transform.SetParent(_buttonItemClothesSelect3.transform.parent, false);
                _imageSelect.transform.localPosition = Vector3.zero;
                break;

                case 9:
                _imageSelect.transform.SetParent(_buttonItemClothesSelect4.transform.parent, false);
                _imageSelect.transform.localPosition = Vector3.zero;
                break;

                case 10:
                _imageSelect.transform.SetParent(_buttonItemClothesSelect5.transform.parent, false);
                _imageSelect.transform.localPosition = Vector3.zero;
                break;
            }
        }
    }
}
