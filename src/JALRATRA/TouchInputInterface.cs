/*
 * Wraps the TouchEventManager service for gameplay code. A tap raises OnTap and then a raycast
 * from the main camera, while a swipe start or swipe move raycasts at the touch position; hold
 * start and end are passed on without touch data. One flag, set by hold begin and cleared by hold
 * end, suppresses every tap and swipe callback in between, for all touches at once. Subscriptions
 * are made in the constructor, so the service must be registered before this object is created.
 */
namespace JALRATRA
{
    using UnityEngine;

    /// <summary>
    /// This class interprets the TouchEventManager callbacks into callbacks more applicable for the areas of the game it is
    /// required to be used in.
    /// </summary>
    public class TouchInputInterface
    {
        TouchEventManager _touchEventManager;

        public delegate void TapHandler();

        public delegate void TapHoldHandler();

        public delegate void ObjectHitHandler(GameObject hitObject);

        public event ObjectHitHandler OnObjectHit;
        public event TapHoldHandler OnTapHoldBegun;
        public event TapHoldHandler OnTapHoldEnded;

        public event TapHandler OnTap;

        public TouchInputInterface()
        {
            _touchEventManager = AppJALRATRA.Get<ITouchEventManager>() as TouchEventManager;
            _touchEventManager.OnTap += OnTapped;
            _touchEventManager.OnSwipeBegun += OnSwipeBegun;
            _touchEventManager.OnSwipedContinued += OnSwipedContinued;
            _touchEventManager.OnTapHoldBegun += OnTapHoldBegun_;
            _touchEventManager.OnTapHoldEnded += OnTapHoldEnded_;
        }

        ~TouchInputInterface()
        {
            _touchEventManager.OnTap -= OnTapped;
            _touchEventManager.OnSwipeBegun -= OnSwipeBegun;
            _touchEventManager.OnSwipedContinued -= OnSwipedContinued;
            _touchEventManager.OnTapHoldBegun -= OnTapHoldBegun_;
            _touchEventManager.OnTapHoldEnded -= OnTapHoldEnded_;
        }

        #region GameObject hit and events

        /// <summary>
        /// A tap raises OnTap before the raycast, and raises OnObjectHit only when a collider was
        /// hit.
        /// </summary>
        private void OnTapped(ITouchAdapterEntry touch)
        {
            if (!_isTapHold)
            {
                if (OnTap != null)
                {
                    OnTap();
                }

                GameObject hitObject = CheckHit(touch.Position);
                if (hitObject != null)
                {
                    if (OnObjectHit != null)
                        OnObjectHit(hitObject);
                }
            }
        }

        private void OnSwipeBegun(ITouchAdapterEntry touch)
        {
            if (!_isTapHold)
            {
                // Unlike a tap, a swipe raises OnObjectHit even when nothing was hit, so handlers
                // can receive null.
                GameObject hitObject = CheckHit(touch.Position);
                if (OnObjectHit != null)
                    OnObjectHit(hitObject);
            }
        }

        private void OnSwipedContinued(ITouchAdapterEntry touch)
        {
            if (!_isTapHold)
            {
                GameObject hitObject = CheckHit(touch.Position);
                if (OnObjectHit != null)
                    OnObjectHit(hitObject);
            }
        }

        /// <summary>
        /// The trailing underscore separates these handlers from the public events of the same
        /// name.
        /// </summary>
        private void OnTapHoldBegun_(ITouchAdapterEntry touch)
        {
            _isTapHold = true;

            if (OnTapHoldBegun != null)
            {
                OnTapHoldBegun();
            }
        }

        private void OnTapHoldEnded_(ITouchAdapterEntry touch)
        {
            _isTapHold = false;

            if (OnTapHoldEnded != null)
            {
                OnTapHoldEnded();
            }
        }

        /// <summary>
        /// Scratch fields reused by every CheckHit call; _hitObject is overwritten each time, so
        /// callers should keep the returned value.
        /// </summary>
        private GameObject _hitObject = null;
        private Ray _screenRay;
        private RaycastHit _hit;
        /// <summary>
        /// _isTapHold flag is set to true when OnTapHoldBegun is triggered, and set to false when OnTapHoldEnded is
        /// triggered.
        /// </summary>
        private bool _isTapHold = false;
        /// <summary>
        /// Casts a ray from Camera.main through the screen point and returns the GameObject of the
        /// first collider hit. It returns null when there is no main camera or the ray hits
        /// nothing. It uses 3D physics only, so 2D colliders are not found.
        /// </summary>
        private GameObject CheckHit(Vector2 position)
        {
            _hitObject = null;
            if (Camera.main != null)
            {
                _screenRay = Camera.main.ScreenPointToRay(position);

                if (Physics.Raycast(_screenRay, out _hit))
                    _hitObject = _hit.collider.gameObject;
            }
            return _hitObject;
        }
        #endregion
    }
}
