/*
 * Turns raw touches from a platform adapter into tap, hold and swipe events, keeping one
 * TouchState per touch id between frames. Init picks the finger adapter on mobile and the mouse
 * adapter elsewhere, and it must run before Update, which is meant to be called each frame. A
 * touch begins UNDEFINED and becomes HOLD if it stays still for more than 0.1 s, or SWIPE once it
 * moves past the threshold. When the touch ends it is reported by that type. While time scale is 0
 * or input is disabled no touch is read, so states neither start nor end.
 */
namespace JALRATRA
{
    using System.Collections.Generic;
    using UnityEngine;

    public class TouchEventManager : IService, ITouchEventManager
    {
        #region Inner class

        /// <summary>
        /// Per-touch record holding the start time for the hold check, the current classification,
        /// and the position seen on the previous processed frame.
        /// </summary>
        private class TouchState
        {
            public enum TouchType
            {
                UNDEFINED,
                SWIPE,
                HOLD
            }

            public float startTime;
            public TouchType touchType;
            public Vector2 position;
        }

        #endregion Inner class

        #region Interface

        public delegate void TappedHandler(ITouchAdapterEntry touch);

        public delegate void SwipeBegunHandler(ITouchAdapterEntry touch);

        public delegate void SwipeContinuedHandler(ITouchAdapterEntry touch);

        public delegate void SwipedEndedHandler(ITouchAdapterEntry touch);

        public delegate void TapHoldBegunHandler(ITouchAdapterEntry touch);

        public delegate void TapHoldEndedHandler(ITouchAdapterEntry touch);

        public event TappedHandler OnTap;
        public event SwipeBegunHandler OnSwipeBegun;
        public event SwipeContinuedHandler OnSwipedContinued;
        public event SwipedEndedHandler OnSwipedEnded;
        public event TapHoldBegunHandler OnTapHoldBegun;
        public event TapHoldEndedHandler OnTapHoldEnded;

        #endregion Interface

        #region Private members

        #region Constants

        /// <summary>
        /// Seconds of scaled Time.time that an UNDEFINED touch must stay still before it becomes a
        /// hold.
        /// </summary>
        private const float _TAP_HOLD_INTERVAL = 0.1f;

        /// <summary>
        /// 1.0f is equal to screen width/ screen height.
        /// </summary>
        private const float _STATIONARY_THRESHOLD = 0.01f;

        #endregion Constants

        private ITouchAdapter _touch;
        /// <summary>
        /// Keyed by touch id; an entry lives from BEGUN until ENDED is processed.
        /// </summary>
        private Dictionary<int, TouchState> _touchStates = new Dictionary<int, TouchState>();
        private InputManager _inputManager;

        #endregion Private members

        #region Public methods

        public void Init()
        {
            if (Application.isMobilePlatform)
            {
                _touch = new TouchFingerAdapter();
            }
            else
            {
                _touch = new TouchMouseAdapter();
            }
        }
        #endregion Public methods

        #region Touch handling methods

        public void Update()
        {
            if (_inputManager == null)
            {
                // Fetched on the first Update and cached, then cast to the concrete InputManager
                // so _isInputEnabled can be read.
                _inputManager = AppJALRATRA.Get<IInputManager>() as InputManager;
            }
            // Disallows TouchEventManager to handle touches when paused or touches are disabled.
            if (Mathf.Approximately(Time.timeScale, 0f) || !_inputManager._isInputEnabled)
            {
                return;
            }

            foreach (ITouchAdapterEntry touch in _touch.Touches)
            {
                switch (touch.Phase)
                {
                    case TouchAdapterPhase.BEGUN:
                        AddTouchState(touch);
                        break;

                    // Check for tap-or-hold while the touch is stationary.
                    case TouchAdapterPhase.STATIONARY:
                        UpdateStationary(touch);
                        break;

                    // A MOVING report whose change since the last frame is under the threshold is
                    // handled as stationary, so jitter can still become a hold and does not start
                    // a swipe.
                    case TouchAdapterPhase.MOVING:
                        // Sometimes, a HUDStationary event is followed by a HUDMoving event.
                        // This is often noticed when a touch exists even when the device is left alone.
                        if (IsWithinStationaryThreshold(touch))
                            UpdateStationary(touch);
                        else
                            UpdateMoving(touch);
                        break;

                    case TouchAdapterPhase.ENDED:
                        if (_touchStates.ContainsKey(touch.Id))
                        {
                            // UNDEFINED at the end means the touch neither stayed still for 0.1 s
                            // nor moved past the threshold, so it counts as a tap.
                            if (_touchStates[touch.Id].touchType == TouchState.TouchType.UNDEFINED) // Is it a tap?
                            {
                                if (OnTap != null)
                                    OnTap(touch);
                            }
                            // Is it a tapHold?
                            else if (_touchStates[touch.Id].touchType == TouchState.TouchType.HOLD) 
                            {
                                if (OnTapHoldEnded != null)
                                    OnTapHoldEnded(touch);
                            }
                            // Or just a swipe?
                            else if (_touchStates[touch.Id].touchType == TouchState.TouchType.SWIPE)
                            {
                                if (OnSwipedEnded != null)
                                    OnSwipedEnded(touch);
                            }

                            // Removing the state lets a later BEGUN with the same id start fresh.
                            // ENDED for an id with no state, such as a touch that began while
                            // input was off, raises nothing.
                            _touchStates.Remove(touch.Id);
                        }

                        break;
                }

                if (_touchStates.ContainsKey(touch.Id))
                {
                    // Stored after handling, so the next frame's threshold check compares against
                    // this frame's position rather than the start position.
                    _touchStates[touch.Id].position = touch.Position;
                }
            }
        }

        private bool IsWithinStationaryThreshold(ITouchAdapterEntry touch)
        {
            bool wasStationary = false;

            if (_touchStates.ContainsKey(touch.Id))
            {
                // Movement is measured as a fraction of the screen. On a 1920 pixel wide screen
                // the threshold is 19.2 pixels, so a 10 pixel shift (0.0052) counts as stationary
                // and a 25 pixel shift (0.013) does not; both axes must be under the threshold.
                if (Mathf.Abs(_touchStates[touch.Id].position.x - touch.Position.x) / Screen.width < _STATIONARY_THRESHOLD)
                {
                    if (Mathf.Abs(_touchStates[touch.Id].position.y - touch.Position.y) / Screen.height < _STATIONARY_THRESHOLD)
                    {
                        wasStationary = true;
                    }
                }
            }

            return wasStationary;
        }

        private void AddTouchState(ITouchAdapterEntry touch)
        {
            TouchState touchState = new TouchState();
            touchState.startTime = Time.time;
            touchState.touchType = TouchState.TouchType.UNDEFINED;
            touchState.position = touch.Position;

            // The indexer replaces any state left over for a reused id, where Add would throw
            // instead.
            _touchStates[touch.Id] = touchState;
        }

        private void UpdateStationary(ITouchAdapterEntry touch)
        {
            if (_touchStates.ContainsKey(touch.Id))
            {
                // Only an UNDEFINED touch can become a hold, so a swipe that stops moving never
                // turns into one and OnTapHoldBegun fires at most once per touch.
                if(_touchStates[touch.Id].touchType == TouchState.TouchType.UNDEFINED && Time.time - _touchStates[touch.Id].startTime > _TAP_HOLD_INTERVAL)
                {
                    _touchStates[touch.Id].touchType = TouchState.TouchType.HOLD;
                    if (OnTapHoldBegun != null)
                    {
                        OnTapHoldBegun(touch);
                    }
                }
            }
        }

        private void UpdateMoving(ITouchAdapterEntry touch)
        {
            if (_touchStates.ContainsKey(touch.Id))
            {
                // A HOLD touch matches neither branch, so moving after a hold raises no swipe
                // events.
                if (_touchStates[touch.Id].touchType == TouchState.TouchType.SWIPE)
                {
                    if (OnSwipedContinued != null)
                    {
                        OnSwipedContinued(touch);
                    }
                }
                else if (_touchStates[touch.Id].touchType == TouchState.TouchType.UNDEFINED)
                {
                    _touchStates[touch.Id].touchType = TouchState.TouchType.SWIPE;
                    if (OnSwipeBegun != null)
                    {
                        OnSwipeBegun(touch);
                    }
                }
            }
        }
        #endregion //Touch handling methods
    }
}
