/*
 * Keeps a pool of trail objects that follow swipes. SetTrails clones a template into the inactive
 * list, and a swipe start moves the first pooled object into a map keyed by touch id. Each swipe
 * update places that object under the touch, and swipe end disables it and returns it to the pool.
 * The trail starts deactivated, and Activate gates only the start and update steps, so trails
 * already in use still go back to the pool when their swipe ends.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JALRATRA
{
    public class TouchTrail
    {
        private TouchEventManager _touchEventManager;
        private InputManager _inputManager;

        /// <summary>
        /// A trail moves between these two collections as swipes start and end; DeleteTrails
        /// destroys the contents of both and clears them.
        /// </summary>
        private List<Transform> _inactiveTrails = new List<Transform>();
        private Dictionary<int, Transform> _activeTrails = new Dictionary<int, Transform>();
        private bool _isActive;

        public TouchTrail()
        {
            _inputManager = AppJALRATRA.Get<IInputManager>() as InputManager;
            _touchEventManager = AppJALRATRA.Get<ITouchEventManager>() as TouchEventManager;

            _touchEventManager.OnSwipeBegun += OnSwipeBegun;
            _touchEventManager.OnSwipedContinued += OnSwipedContinued;
            _touchEventManager.OnSwipedEnded += OnSwipedEnded;
            Deactivate();
        }

        ~TouchTrail()
        {
            _touchEventManager.OnSwipeBegun -= OnSwipeBegun;
            _touchEventManager.OnSwipedContinued -= OnSwipedContinued;
            _touchEventManager.OnSwipedEnded -= OnSwipedEnded;
            DeleteTrails();
        }

        public void Activate()
        {
            _isActive = true;
        }

        public void Deactivate()
        {
            _isActive = false;
        }

        public bool IsActive
        {
            get
            {
                return _isActive;
            }
        }

        private void DeleteTrails ()
        {
            foreach (KeyValuePair<int, Transform> activeTrail in _activeTrails)
            {
                activeTrail.Value.gameObject.SetActive(false);
                GameObject.Destroy(activeTrail.Value.gameObject);
            }

            foreach (Transform inactiveTrail in _inactiveTrails)
            {
                inactiveTrail.gameObject.SetActive(false);
                GameObject.Destroy(inactiveTrail.gameObject);
            }

            _activeTrails.Clear();
            _inactiveTrails.Clear();
        }

        public void SetTrails(GameObject trailMaster, int trailCount)
        {
            for (int index = 0; index < trailCount; index++)
            {
                // Clones are not parented and start disabled; calling SetTrails again adds to the
                // pool rather than replacing it.
                Transform transform = GameObject.Instantiate(trailMaster).transform;
                transform.gameObject.SetActive(false);
                _inactiveTrails.Add(transform);
            }
        }

        private void OnSwipeBegun(ITouchAdapterEntry touch)
        {
            // Disallows TouchTrail to function when paused or touches are disabled.
            if (Mathf.Approximately(Time.timeScale, 0f) || !_inputManager._isInputEnabled)
            {
                return;
            }

            // With the pool empty the swipe simply gets no trail, so trailCount caps how many
            // swipes can show a trail at once.
            if (_isActive && _inactiveTrails.Count > 0)
            {
                _activeTrails[touch.Id] = _inactiveTrails[0];
                _activeTrails[touch.Id].gameObject.SetActive(true);
                _inactiveTrails.RemoveAt(0);
            }
        }

        private void OnSwipedContinued(ITouchAdapterEntry touch)
        {
            // Disallows TouchTrail to function when paused or touches are disabled.
            if (Mathf.Approximately(Time.timeScale, 0f) || !_inputManager._isInputEnabled)
            {
                return;
            }

            if (_isActive && _activeTrails.ContainsKey(touch.Id))
            {
                // 2.5f is the distance in world units in front of Camera.main at which the trail
                // is placed.
                _activeTrails[touch.Id].position = Camera.main.ScreenToWorldPoint(new Vector3(touch.Position.x, touch.Position.y, 2.5f));
            }
        }

        private void OnSwipedEnded(ITouchAdapterEntry touch)
        {
            // There is no active check here, so a trail is still returned to the pool if
            // Deactivate was called in the middle of its swipe.
            if (_activeTrails.ContainsKey(touch.Id))
            {
                _activeTrails[touch.Id].gameObject.SetActive(false);
                _inactiveTrails.Add(_activeTrails[touch.Id]);
                _activeTrails.Remove(touch.Id);
            }
        }
    }
}
