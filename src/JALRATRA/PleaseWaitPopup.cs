/*
 * Waiting popup that slides two glow images outward and back while visible. Show resets their
 * positions, progress and direction, then registers GlowesMoves with the timer manager at a
 * fixedDeltaTime interval. Hide, which the exit button also calls, stops that timer before
 * deactivating. Each tick advances a shared progress value, lerps both glows along the current
 * leg, and flips direction when the left glow reaches the leg's end.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
namespace JALRATRA
{
    public class PleaseWaitPopup : UIElement
    {
        #region BaseFields
        private ITimerManager _timerManager;
        //Canvas GameObjects
        private GameObject _canvas;
        //Popup Game Object
        private GameObject _popup;
        private GameObject _popupPrefab;
        //Designer GameObjects
        private GameObject _gloweL;
        private GameObject _gloweR;
        //Button GameObjects
        private Button _buttonClose;
        //Other
        private Vector3 _startLPos;
        private Vector3 _startRPos;
        private Vector3 _finishLPos;
        private Vector3 _finishRPos;
        /// <summary>
        /// false means the glows move outward (start to finish); true means they move back.
        /// </summary>
        private bool _moveDirectionSwitcher;
        /// <summary>
        /// Progress along the current leg, from 0 to 1.
        /// </summary>
        private float _timeCounter;
        #endregion

        #region Base
        public PleaseWaitPopup()
        {
            _timerManager = AppJALRATRA.Get<ITimerManager>();
        }

        public void Init()
        {
            //Load from Resources
            _popupPrefab = Resources.Load("UI/PopUp/PleaseWaitPopup") as GameObject;

            //Find Game Objects
            _canvas = GameObject.Find("Canvas");
            //Game Object Instance
            _popup = GameObject.Instantiate(_popupPrefab) as GameObject;
            _popup.transform.SetParent(_canvas.transform, false);

            //Find
            _gloweL = _popup.transform.Find("Glowes/Image_GloweL").gameObject;
            _gloweR = _popup.transform.Find("Glowes/Image_GloweR").gameObject;

            _startLPos = new Vector3(-75f, 0f, 0f);
            _startRPos = new Vector3(75f, 0f, 0f);

            _finishLPos = new Vector3(-155f, 0f, 0f);
            _finishRPos = new Vector3(155f, 0f, 0f);

            _buttonClose = _popup.transform.Find("Button_Exit").GetComponent<Button>();
            // Calls Hide directly, so the animation timer stops too. No click sound plays.
            _buttonClose.onClick.AddListener(() => this.Hide());

            _moveDirectionSwitcher = false;
            this.Hide();
        }

        public void Update()
        { }

        public void Show()
        {
            _popup.SetActive(true);
            _gloweL.transform.localPosition = _startLPos;
            _gloweR.transform.localPosition = _startRPos;

            _moveDirectionSwitcher = false;
            _timeCounter = 0f;

            // Each tick adds fixedDeltaTime × 2.5, so a leg takes about 0.4 s of tick time. For
            // example, at 0.02 the step is 0.05, which gives 20 ticks per leg.
            _timerManager.AddTimer(GlowesMoves, null, Time.fixedDeltaTime, true);
        }

        public void Hide()
        {
            _timerManager.StopTimer(GlowesMoves);
            _popup.SetActive(false);
        }

        /// <summary>
        /// Vector3.Lerp clamps t to [0, 1], so an overshoot such as 1.05 still lands exactly on the
        /// end pose. Unity's Vector3 equality is approximate, which lets the direction check below
        /// succeed.
        /// </summary>
        public void GlowesMoves(object[] param)
        {
            _timeCounter += Time.fixedDeltaTime * 2.5f;
            switch (_moveDirectionSwitcher)
            {
                case false:
                    {
                        _gloweL.transform.localPosition = Vector3.Lerp(_startLPos, _finishLPos, _timeCounter);
                        _gloweR.transform.localPosition = Vector3.Lerp(_startRPos, _finishRPos, _timeCounter);
                        // The direction flips only once the left glow sits at the end. The right
                        // glow is assumed to finish on the same tick because it uses the same
                        // progress value.
                        if (_gloweL.transform.localPosition == _finishLPos) _moveDirectionSwitcher = true;
                        break;
                    }
                case true:
                    {
                        _gloweL.transform.localPosition = Vector3.Lerp(_finishLPos, _startLPos, _timeCounter);
                        _gloweR.transform.localPosition = Vector3.Lerp(_finishRPos, _startRPos, _timeCounter);
                        if (_gloweL.transform.localPosition == _startLPos) _moveDirectionSwitcher = false;
                        break;
                    }
            }

            // Resets progress once it reaches 1. That tick already drew the end pose, so the next
            // leg starts from 0.
            if (_timeCounter >= 1.0f) _timeCounter = 0f;
        }
        #endregion
        #region ButtonsHandlers
        #endregion
    }
}
