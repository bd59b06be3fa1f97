/*
 * Lets the player move health and shield power-ups between a stock count and a loadout count
 * capped at 3, then start the game. The constructor pulls the managers from the AppJALRATRA
 * lookup. Init must run once before Show or Hide: it instantiates the prefab under the scene
 * object named "Canvas", resolves buttons and labels by child path, and wires the click handlers.
 * Show refreshes all four labels from the player manager. Each plus or minus handler moves one
 * unit between the two player-manager counters and rewrites the two matching labels.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

namespace JALRATRA
{
    public class LoadOutPowerUpPopup : UIElement
    {
        #region BaseFields
        private IStateManager _stateManager;
        private IDataManager _dataManager;
        private ISoundManager _soundManager;
        private IPlayerManager _playerManager;

        //Canvas GameObjects
        private GameObject _canvas;
        //Popup Game Object
        private GameObject _popup;
        private GameObject _popupPrefab;
        //Button GameObjects
        private Button _buttonPlay;
        private Button _buttonHealthUp;
        private Button _buttonHealthDown;
        private Button _buttonShieldhUp;
        private Button _buttonShieldDown;
        //Text
        private Text _textHealthUp;
        private Text _textShieldUp;
        private Text _textCurrentHealthUp;
        private Text _textCurrentShieldUp;
        #endregion
        #region Base

        public LoadOutPowerUpPopup()
        {
            _stateManager = AppJALRATRA.Get<IStateManager>();
            _dataManager = AppJALRATRA.Get<IDataManager>();
            _soundManager = AppJALRATRA.Get<ISoundManager>();
            _playerManager = AppJALRATRA.Get<IPlayerManager>();
        }
        /// <summary>
        /// Call once. A second call would instantiate another popup and keep references only to the
        /// new copy.
        /// </summary>
        public void Init()
        {
            //Load from Resources

            _popupPrefab = Resources.Load("UI/PopUp/LoadOutPowerUpPopup") as GameObject;

            //Find Game Objects
            _canvas = GameObject.Find("Canvas");
            //Game Object Instance
            _popup = GameObject.Instantiate(_popupPrefab) as GameObject;
            // Passing false for worldPositionStays keeps the prefab's own local position, rotation
            // and scale relative to the canvas.
            _popup.transform.SetParent(_canvas.transform, false);

            //Find
            _buttonPlay = _popup.transform.Find("Buttom_Play").GetComponent<Button>();
            _buttonHealthUp = _popup.transform.Find("Health_Panel/Buttom_Plus").GetComponent<Button>();
            _buttonHealthDown = _popup.transform.Find("Health_Panel/Buttom_Minus").GetComponent<Button>();
            _buttonShieldhUp = _popup.transform.Find("Shield_Panel/Buttom_Plus").GetComponent<Button>();
            _buttonShieldDown = _popup.transform.Find("Shield_Panel/Buttom_Minus").GetComponent<Button>();
            _textHealthUp = _popup.transform.Find("Health_Panel/Text_HealthScore").GetComponent<Text>();
            // Both panels use a child named Text_HealthScore, so the panel prefix in the path is
            // what picks the shield label.
            _textShieldUp = _popup.transform.Find("Shield_Panel/Text_HealthScore").GetComponent<Text>();
            _textCurrentHealthUp = _popup.transform.Find("Health_Panel/Image_HealthScoreBackground/Text_HealthScore").GetComponent<Text>();
            _textCurrentShieldUp = _popup.transform.Find("Shield_Panel/Image_ShieldScoreBackground/Text_HealthScore").GetComponent<Text>();

            _buttonPlay.onClick.AddListener(() => OnClickPlay());
            _buttonHealthUp.onClick.AddListener(() => OnClickHealthUp());
            _buttonHealthDown.onClick.AddListener(() => OnClickHealthDown());
            _buttonShieldhUp.onClick.AddListener(() => OnClickShieldhUp());
            _buttonShieldDown.onClick.AddListener(() => OnClickShieldDown());

            // The popup starts hidden and only appears when Show runs.
            this.Hide();
        }

        public void Update() { }

        public void Show()
        {
            // The cast below requires the registered IStateManager to be a StateManager. Otherwise
            // the as-cast yields null and the assignment throws.
            _popup.SetActive(true);
            (_stateManager as StateManager).backButtonState = Enumerators.BackButtonState.LOAD_OUT;
            // Labels show the stock and loadout counts as they stand when the popup opens, and the
            // click handlers keep them in sync afterwards.
            _textHealthUp.text = _playerManager.GetAllHealthUp.ToString();
            _textShieldUp.text = _playerManager.GetAllShieldUp.ToString();
            _textCurrentHealthUp.text = _playerManager.GetCurrentHealthUp.ToString();
            _textCurrentShieldUp.text = _playerManager.GetCurrentShieldhUp.ToString();
        }
        
        public void Hide()
        {
            _popup.SetActive(false);
        }

        #endregion

        #region ButtonsHandlers

        /// <summary>
        /// Moves one unit from stock to loadout only when stock &gt; 0 and loadout &lt; 3. For
        /// example, stock 2 with loadout 3 changes nothing, but the click sound still plays because
        /// it sits outside the if.
        /// </summary>
        private void OnClickHealthUp()
        {
            if (_playerManager.GetAllHealthUp > 0 && _playerManager.GetCurrentHealthUp < 3)
            {
                _playerManager.GetAllHealthUp -= 1;
                _playerManager.GetCurrentHealthUp += 1;

                _textHealthUp.text = _playerManager.GetAllHealthUp.ToString();
                _textCurrentHealthUp.text = _playerManager.GetCurrentHealthUp.ToString();
            }
            _soundManager.PlaySound(Enumerators.SoundCode.CLICK, false);
        }

        /// <summary>
        /// Returns one unit to stock whenever the loadout is above 0. Stock has no upper check.
        /// Across the four handlers, stock plus loadout for each kind stays constant.
        /// </summary>
        private void OnClickHealthDown()
        {
            if (_playerManager.GetCurrentHealthUp > 0)
            {
                _playerManager.GetAllHealthUp += 1;
                _playerManager.GetCurrentHealthUp -= 1;

                _textHealthUp.text = _playerManager.GetAllHealthUp.ToString();
                _textCurrentHealthUp.text = _playerManager.GetCurrentHealthUp.ToString();
            }
            _soundManager.PlaySound(Enumerators.SoundCode.CLICK, false);
        }

        /// <summary>
        /// Same rule as the health plus button, applied to the shield counters. Stock 0 with
        /// loadout 1 leaves both unchanged.
        /// </summary>
        private void OnClickShieldhUp()
        {
            if (_playerManager.GetAllShieldUp > 0 && _playerManager.GetCurrentShieldhUp < 3)
            {
                _playerManager.GetAllShieldUp -= 1;
                _playerManager.GetCurrentShieldhUp += 1;

                _textShieldUp.text = _playerManager.GetAllShieldUp.ToString();
                _textCurrentShieldUp.text = _playerManager.GetCurrentShieldhUp.ToString();
            }
            _soundManager.PlaySound(Enumerators.SoundCode.CLICK, false);
        }

        /// <summary>
        /// Mirrors the health minus button for shields and keeps the shield stock-plus-loadout sum
        /// constant.
        /// </summary>
        private void OnClickShieldDown()
        {
            if (_playerManager.GetCurrentShieldhUp > 0)
            {
                _playerManager.GetAllShieldUp += 1;
                _playerManager.GetCurrentShieldhUp -= 1;

                _textShieldUp.text = _playerManager.GetAllShieldUp.ToString();
                _textCurrentShieldUp.text = _playerManager.GetCurrentShieldhUp.ToString();
            }
            _soundManager.PlaySound(Enumerators.SoundCode.CLICK, false);
        }

        /// <summary>
        /// Unlike the counter buttons, this plays no click sound and does not call Hide.
        /// </summary>
        private void OnClickPlay()
        {
            _stateManager.ChangeApplicationState(Enumerators.ApplicationState.GAME);
        }
        #endregion
    }
}
