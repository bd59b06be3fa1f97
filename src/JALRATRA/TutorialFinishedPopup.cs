/*
 * End-of-tutorial popup whose OK button stays locked for a minimum display time, showing a
 * countdown until it unlocks. Update advances the timer only while the popup is active, and Show
 * restarts it. A click after unlock hides the popup, plays a click sound and raises OnClickEvent.
 * Hide raises OnHideEvent every time it runs, including the call at the end of Init.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRATRA
{
    public class TutorialFinishedPopup : UIElement
    {
        public delegate void OnClickHandler();
        public event OnClickHandler OnClickEvent;

        public delegate void OnHideHandler();
        public event OnHideHandler OnHideEvent;

        private ISoundManager _soundManager;

        private GameObject _canvas;
        private GameObject _popup;
        private GameObject _popupPrefab;

        private Button _buttonClose;
        private Text _buttonCountdownText;
        private Text _buttonOkText;

        /// <summary>
        /// Seconds the OK button stays locked. SetMinumumDisplayTime changes this value, and the
        /// next countdown frame uses the new value.
        /// </summary>
        private float _minimumDisplayTime = 5;
        private float _elapsedTime = 0;
        private bool _clickEnabled = false;

        public TutorialFinishedPopup()
        {
            _soundManager = AppJALRATRA.Get<ISoundManager>();
        }

        public void Init()
        {
            _soundManager = AppJALRATRA.Get<ISoundManager>();
            _popupPrefab = Resources.Load("UI/PopUp/TutorialFinishedPopup") as GameObject;
            _canvas = GameObject.Find("Canvas");
            _popup = GameObject.Instantiate(_popupPrefab);
            _popup.transform.SetParent(_canvas.transform, false);

            _buttonCountdownText = _popup.transform.Find("Image_Background/Button_OK/Countdown_Text").GetComponent<Text>();
            _buttonOkText = _popup.transform.Find("Image_Background/Button_OK/OK_Text").GetComponent<Text>();
            _buttonClose = _popup.transform.Find("Image_Background/Button_OK").GetComponent<Button>();
            _buttonClose.onClick.AddListener(() => { OnClickOK(); });
            Hide();
        }

        public void SetMinumumDisplayTime(float minimumDisplayTime)
        {
            _minimumDisplayTime = minimumDisplayTime;
        }

        public void Update()
        {
            if (_popup.activeSelf)
            {
                // Once the elapsed time passes the minimum, the countdown is swapped for the OK
                // label a single time. _clickEnabled stops this from repeating until Show resets
                // it.
                if (_elapsedTime > _minimumDisplayTime)
                {
                    if(!_clickEnabled)
                    {
                        _elapsedTime = 0;
                        _clickEnabled = true;
                        _buttonCountdownText.gameObject.SetActive(false);
                        _buttonOkText.gameObject.SetActive(true);
                    }
                }
                else
                {
                    _elapsedTime += Time.deltaTime;
                    // Example with a 5 second minimum: at 0.3 seconds elapsed, Ceil(4.7) shows 5,
                    // and at 4.3 seconds Ceil(0.7) shows 1 just before unlock.
                    _buttonCountdownText.text = Mathf.Ceil(_minimumDisplayTime - _elapsedTime).ToString();
                }
            }
        }

        public void Show()
        {
            // This re-locks the button and shows the countdown again from the start.
            _elapsedTime = 0;
            _clickEnabled = false;
            _buttonCountdownText.gameObject.SetActive(true);
            _buttonOkText.gameObject.SetActive(false);
            _popup.SetActive(true);
        }

        public void Hide()
        {
            if (OnHideEvent != null)
            {
                OnHideEvent();
            }
            _popup.SetActive(false);
        }

        private void OnClickOK()
        {
            // Clicks during the countdown are ignored. After unlock, OnHideEvent fires through
            // Hide before OnClickEvent fires.
            if (!_clickEnabled)
                return;

            Hide();
            _soundManager.PlaySound(Enumerators.SoundCode.CLICK, false);

            if (OnClickEvent != null)
            {
                OnClickEvent();
            }
        }

    }
}
