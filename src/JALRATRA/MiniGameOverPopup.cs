/*
 * Shows the mini-game result. It reads the final KO score from an in-scene label, counts down an
 * interstitial ad counter and compares the score with the stored best. Init builds the popup once
 * and caches the Best image's position. Each Show resets the New and Best images before choosing
 * what to display, so repeated showings start clean. A new record starts a 0.5 s timer that
 * toggles both images, and Hide stops that timer through the same TimerBlinked method. Every Show
 * passes the score to ChangeKO and saves player data. Both buttons hide first and then change
 * application state.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
namespace JALRATRA
{
    public class MiniGameOverPopup : UIElement
    {
        #region BaseFields
        private IStateManager _stateManager;
        private ISoundManager _soundManager;
        private IPlayerManager _playerManager;

        //Canvas GameObjects
        private GameObject _canvas;
        //Popup Game Object
        private GameObject _popup;
        private GameObject _popupPrefab;
        //Button GameObjects
        private Button _buttonMainMenu;
        private Button _buttonJuggleAgain;
        //Text Components
        private Text _textFinalKO;
        private Text _textBestKOScore;
        private Text _textToAdValue;
        //Images
        private Image _imageNew;
        private Image _imageBest;
        /// <summary>
        /// The Best image's prefab position, captured in Init and restored on each Show because the
        /// no-record branch moves the image.
        /// </summary>
        private Vector3 _imageBestPosition;
        #endregion
        #region Base

        public MiniGameOverPopup()
        {
            _stateManager = AppJALRATRA.Get<IStateManager>();
            _soundManager = AppJALRATRA.Get<ISoundManager>();
            _playerManager = AppJALRATRA.Get<IPlayerManager>();
        }


        public void Init()
        {
            //Find Game Objects
            _canvas = GameObject.Find("Canvas");

            //Instantiate
            _popupPrefab = Resources.Load("UI/PopUp/MiniGameOverPopup") as GameObject;
            _popup = GameObject.Instantiate(_popupPrefab) as GameObject;
            _popup.transform.SetParent(_canvas.transform, false);

            //Find
            _buttonMainMenu = _popup.transform.Find("Button_MainMenu").GetComponent<Button>();
            _buttonJuggleAgain = _popup.transform.Find("Button_JuggleAgain").GetComponent<Button>();
            _imageNew = _popup.transform.Find("Image_New").GetComponent<Image>();
            _imageBest = _popup.transform.Find("Image_Best").GetComponent<Image>();
            _imageBestPosition = _imageBest.transform.localPosition;
            _textBestKOScore = _popup.transform.Find("Text_KoBestScore").GetComponent<Text>();
            _textToAdValue = _popup.transform.Find("Text_ToAdValue").GetComponent<Text>();
            _textFinalKO = _popup.transform.Find("Image_KoSFinalPanel/Text_KoSFinalScore").GetComponent<Text>();
            
            _buttonMainMenu.onClick.AddListener(() => OnClickMainMenu());
            _buttonJuggleAgain.onClick.AddListener(() => OnClickJuggleAgain());

            // Shows the counter as it stands at Init. Show rewrites it after decrementing.
            _textToAdValue.text = _playerManager.GetShowAdMiniGameCounter.ToString();

            _imageNew.gameObject.SetActive(false);
            _imageBest.gameObject.SetActive(false);
            this.Hide();
        }

        public void Update() { }

        public void Show()
        {
            _popup.SetActive(true);
            _imageNew.gameObject.SetActive(false);
            _imageBest.gameObject.SetActive(false);
            _imageBest.transform.localPosition = _imageBestPosition;
            // Requires a scene object named Text_KoSScore whose Text holds a plain integer.
            // Otherwise Find returns null or int.Parse throws.
            int newKOScore = int.Parse(GameObject.Find("Text_KoSScore").GetComponent<Text>().text);
            _textFinalKO.text = newKOScore.ToString();
            
            //Ad Counter
            _playerManager.GetShowAdMiniGameCounter -= 1;
            _textToAdValue.text = _playerManager.GetShowAdMiniGameCounter.ToString();
            // The counter drops by one per Show. On reaching 0 it resets to 4, the label shows 4
            // and an interstitial plays. For example, a counter of 1 becomes 0, then 4 with an ad.
            // A counter of 3 just shows 2.
            if (_playerManager.GetShowAdMiniGameCounter == 0)
            {
                _playerManager.GetShowAdMiniGameCounter = 4;
                _textToAdValue.text = _playerManager.GetShowAdMiniGameCounter.ToString();
                SupersonicManager.ShowInterstitial();
            }

            // Strictly greater, so tying the best (12 against 12) takes the else branch and shows
            // the static Best image.
            if (newKOScore > _playerManager.GetBestMiniGameKO)
            {
                _playerManager.GetBestMiniGameKO = newKOScore;
                _textBestKOScore.text = newKOScore.ToString();
                // Order matters: TimerBlinked flips index 0 (New) and index 1 (Best). Both were
                // just set inactive, so they blink in step, both on after the first tick and both
                // off after the next.
                object[] objList = new object[] { _imageNew.gameObject, _imageBest.gameObject };
                // Stays registered until Hide calls StopTimer with this same method.
                AppJALRATRA.Get<ITimerManager>().AddTimer(TimerBlinked, objList, 0.5f, true);

                //Add New KO Score To LeaderBoard
                (AppJALRATRA.Get<ILeaderboardManager>() as LeaderboardManager).ShowLeaderBoardIfAuthenticated("YOUR_LEADERBOARD_ID");
            }
            else
            {
                // Uses New's local position with x zeroed, so the Best image takes New's height at
                // the horizontal origin of its parent. The original position is restored on the
                // next Show.
                Vector3 newImageBestPosition = _imageNew.transform.localPosition;
                newImageBestPosition.x = 0;
                _imageBest.transform.localPosition = newImageBestPosition;
                _imageBest.gameObject.SetActive(true);
                _textBestKOScore.text = _playerManager.GetBestMiniGameKO.ToString();
            }
            // Runs for every score, record or not. The save that follows persists the new best and
            // the updated ad counter.
            _playerManager.ChangeKO(newKOScore);
            AppJALRATRA.Get<IDataManager>().SavePlayerData();
        }

        public void Hide()
        {
            // Stops the blink before deactivating, so the images are not toggled while the popup
            // is hidden.
            AppJALRATRA.Get<ITimerManager>().StopTimer(TimerBlinked);
            _popup.SetActive(false);
        }
        #endregion

        #region ButtonsHandlers
        private void OnClickMainMenu()
        {
            this.Hide();
            _soundManager.PlaySound(Enumerators.SoundCode.CLICK, false);
            _stateManager.ChangeApplicationState(Enumerators.ApplicationState.MAIN);
        }

        private void OnClickJuggleAgain()
        {
            this.Hide();
            _soundManager.PlaySound(Enumerators.SoundCode.CLICK, false);
            _stateManager.ChangeApplicationState(Enumerators.ApplicationState.MINIGAME);
        }
        #endregion

        /// <summary>
        /// Expects at least two entries. Toggling uses activeInHierarchy, which is false while the
        /// parent popup is inactive. So this relies on the timer running only while the popup is
        /// shown, which Show and Hide arrange.
        /// </summary>
        private void TimerBlinked(object[] param)
        {
            if (param[0] != null)
            {
                if (param[0] is GameObject)
                {
                    GameObject self = param[0] as GameObject;
                    if (self != null) self.SetActive(!self.activeInHierarchy);
                }
            }
            if (param[1] != null)
            {
                if (param[1] is GameObject)
                {
                    GameObject ui = param[1] as GameObject;
                    if (ui != null) ui.SetActive(!ui.activeInHierarchy);
                }
            }
        }

    }
}
