using UnityEngine;
using UnityEngine.UI;

namespace JALRATRA
{
    /// <summary>
    /// Modal message dialog that has a mandatory period that must be displayed before 
    /// user can dismissed.
    /// </summary>
    public class CountdownMessageDialog : UIElement
    {
        private ISoundManager _soundManager;

        private GameObject _canvas;
        private GameObject _popup;
        private GameObject _popupPrefab;
        private Button _buttonClose;
        private Text _buttonCountdownText;
        private Text _buttonOkText;
        private Text _messageText;

        private float _elapsedTime;
        private bool _clickEnabled;
        private float _minimumDisplayTime = 3.0f;
        public delegate void OnClickHandler();
        public delegate void OnHideHandler();
        public event OnClickHandler OnClickEvent;
        public event OnHideHandler OnHideEvent;

        public CountdownMessageDialog()
        {
            // Each construction replaces the static Instance, so the last dialog constructed is
            // the one reached through it.
            Instance = this;

            _soundManager = AppJALRATRA.Get<ISoundManager>();
        }
        /// <summary>
        /// Creates the dialog from its prefab and wires up the OK button.
        /// </summary>
        public void Init()
        {
            _soundManager = AppJALRATRA.Get<ISoundManager>();

            _popupPrefab = Resources.Load("UI/PopUp/CountdownMessageDialog") as GameObject;
            _canvas = GameObject.Find("Canvas");
            _popup = Object.Instantiate(_popupPrefab);
            _popup.transform.SetParent(_canvas.transform, false);
            _messageText = _popup.transform.Find("Message_Text").GetComponent<Text>();
            _buttonCountdownText = _popup.transform.Find("Button_OK/Countdown_Text").GetComponent<Text>();
            _buttonOkText = _popup.transform.Find("Button_OK/OK_Text").GetComponent<Text>();
            _buttonClose = _popup.transform.Find("Button_OK").GetComponent<Button>();

            _buttonClose.onClick.AddListener(() => { OnClickOK(); });

            Hide();
        }
        public void SetText(string message, Color color)
        {
            _messageText.text = message;
            _messageText.color = color;
        }
        public void SetMinumumDisplayTime(float minimumDisplayTime)
        {
            // This value is read on every Update, so a change made mid-countdown applies at once.
            _minimumDisplayTime = minimumDisplayTime;
        }
        /// <summary>
        /// Keeps updating the countdown and enables the OK button once it has run out.
        /// </summary>
        public void Update()
        {
            if (_popup.activeSelf)
            {
                // Counting runs only while the popup is active and only if the owner calls Update
                // each frame. Even a zero minimum waits one frame, since 0 > 0 is false.
                if (_elapsedTime > _minimumDisplayTime)
                {
                    if (!_clickEnabled)
                    {
                        // Counting then resumes from zero with the countdown label hidden.
                        // _clickEnabled stays true, so OK remains usable.
                        _elapsedTime = 0.0f;
                        _clickEnabled = true;
                        _buttonCountdownText.gameObject.SetActive(false);
                        _buttonOkText.gameObject.SetActive(true);
                    }
                }
                else
                {
                    _elapsedTime += Time.deltaTime;
                    // With a 3.0 second minimum and 0.4 seconds elapsed, the label shows Ceil(2.6)
                    // = "3", then "2" and "1".
                    _buttonCountdownText.text = Mathf.Ceil(_minimumDisplayTime - _elapsedTime).ToString();
                }
            }
        }
        /// <summary>
        /// Displays the dialog with a countdown timer to make
        /// sure the user has seen it.
        /// </summary>
        public void Show()
        {
            // Resetting here gives every Show a full countdown, even if the dialog was hidden
            // partway through one.
            _elapsedTime = 0.0f;
            _clickEnabled = false;
            _buttonCountdownText.gameObject.SetActive(true);
            _buttonOkText.gameObject.SetActive(false);

            _popup.SetActive(true);
        }
        /// <summary>
        /// Hides the message dialog
        /// </summary>
        public void Hide()
        {
            // This also fires from Init and from OnClickOK. In OnClickOK it runs before
            // OnClickEvent, so hide handlers run before click handlers.
            if (OnHideEvent != null)
            {
                OnHideEvent();
            }

            _popup.SetActive(false);
        }
        /// <summary>
        /// OK button clicked. Ignored until the countdown has finished.
        /// </summary>
        private void OnClickOK()
        {
            if (!_clickEnabled)
            {
                return;
            }

            Hide();
            _soundManager.PlaySound(Enumerators.SoundCode.CLICK, false);

            if (OnClickEvent != null)
            {
                OnClickEvent();
            }
        }

        public static CountdownMessageDialog Instance
        {
            get;
            private set;
        }
    }
}
