using UnityEngine;

namespace JALRATRA
{
    /// <summary>
    /// Turns the touch events into the game's input events. Taps and swipes over a minion's
    /// collider raise PlayerHitColliderEvent with the minion's root and the hit object; a hold is
    /// the block. In the boss fight every tap raises PlayerTapEvent, a pause in the tapping raises
    /// PlayerIdleEvent, and a player who has not tapped at all for a while raises
    /// PlayerInactiveEvent. Input is turned on when a fight or the tutorial starts.
    /// </summary>
    public class InputManager : IService, IInputManager
    {
        public delegate void PlayerHitColliderHandler(GameObject enemy, GameObject hitCollider, bool blocked);
        public delegate void PlayerInputHandler();
        public delegate void PlayerTapHoldHandler(bool isInBlock);

        public event PlayerHitColliderHandler PlayerHitColliderEvent;
        public event PlayerInputHandler PlayerTapEvent;
        public event PlayerInputHandler PlayerIdleEvent;
        public event PlayerInputHandler PlayerInactiveEvent;
        public event PlayerTapHoldHandler PlayerTapHold;
        public event PlayerInputHandler PlayerSwipeLeftEvent;
        public event PlayerInputHandler PlayerSwipeRightEvent;

        /// <summary>
        /// In seconds: a boss-fight combo pauses after this long without a tap.
        /// </summary>
        private const float _IDLE_INTERVAL = 0.5f;

        /// <summary>
        /// In seconds: a player who has not tapped since the boss fight began counts as inactive
        /// after this long.
        /// </summary>
        private const float _INACTIVE_INTERVAL = 5f;

        public bool _isInputEnabled;

        private IStateManager _stateManager;
        private TouchInputInterface _touchInputInterface;
        private bool _isHolding;
        private Vector2 _swipeStart;
        private float _timeSinceTap;
        private bool _isBossFight;
        private bool _hasTapped;
        private bool _isIdle;

        public bool IsInputEnabled
        {
            get { return _isInputEnabled; }
            set { _isInputEnabled = value; }
        }

        public void Init()
        {
            _stateManager = AppJALRATRA.Get<IStateManager>();
            (_stateManager as StateManager).OnStateChange += OnStateChange;

            _touchInputInterface = new TouchInputInterface();
            _touchInputInterface.OnTap += OnTap;
            _touchInputInterface.OnObjectHit += OnObjectHit;
            _touchInputInterface.OnTapHoldBegun += () => OnTapHold(true);
            _touchInputInterface.OnTapHoldEnded += () => OnTapHold(false);

            TouchEventManager touchEventManager = AppJALRATRA.Get<ITouchEventManager>() as TouchEventManager;
            touchEventManager.OnSwipeBegun += touch => _swipeStart = touch.Position;
            touchEventManager.OnSwipedEnded += OnSwipeEnded;
        }

        /// <summary>
        /// Times the boss fight's tapping: idle once the taps pause, inactive once when no tap
        /// has come since the fight began.
        /// </summary>
        public void Update()
        {
            if (_stateManager.GamePlayState != Enumerators.GamePlayState.FIGHT_WITH_BOSS)
            {
                _isBossFight = false;
                return;
            }
            if (!_isBossFight)
            {
                _isBossFight = true;
                _hasTapped = false;
                _isIdle = true;
                _timeSinceTap = 0;
            }
            _timeSinceTap += Time.deltaTime;
            if (!_isIdle && _timeSinceTap > _IDLE_INTERVAL)
            {
                _isIdle = true;
                if (PlayerIdleEvent != null)
                    PlayerIdleEvent();
            }
            else if (!_hasTapped && _timeSinceTap > _INACTIVE_INTERVAL)
            {
                _hasTapped = true;
                if (PlayerInactiveEvent != null)
                    PlayerInactiveEvent();
            }
        }

        private void OnStateChange(Enumerators.ApplicationState state)
        {
            _isHolding = false;
            if (state == Enumerators.ApplicationState.GAME || state == Enumerators.ApplicationState.TUTORIAL)
            {
                _isInputEnabled = true;
            }
        }

        /// <summary>
        /// A tap is the boss-fight combo only: its listeners animate the boss and the boss-fight
        /// fighter and count the combo, none of which exists in the minion fight.
        /// </summary>
        private void OnTap()
        {
            if (_stateManager.GamePlayState != Enumerators.GamePlayState.FIGHT_WITH_BOSS)
                return;
            _hasTapped = true;
            _isIdle = false;
            _timeSinceTap = 0;
            if (PlayerTapEvent != null)
                PlayerTapEvent();
        }

        /// <summary>
        /// Only a collider under a minion counts as a hit; a swipe over empty space hits nothing.
        /// </summary>
        private void OnObjectHit(GameObject hitObject)
        {
            if (hitObject == null)
                return;
            GameObject enemy = hitObject.transform.root.gameObject;
            if (enemy.GetComponent<Enemy>() == null)
                return;
            if (PlayerHitColliderEvent != null)
                PlayerHitColliderEvent(enemy, hitObject, _isHolding);
        }

        private void OnTapHold(bool isHolding)
        {
            _isHolding = isHolding;
            if (PlayerTapHold != null)
                PlayerTapHold(isHolding);
        }

        /// <summary>
        /// A swipe is left or right by its horizontal movement; one that goes mostly up or down is
        /// neither.
        /// </summary>
        private void OnSwipeEnded(ITouchAdapterEntry touch)
        {
            Vector2 move = touch.Position - _swipeStart;
            if (Mathf.Abs(move.y) > Mathf.Abs(move.x))
                return;
            if (move.x < 0)
            {
                if (PlayerSwipeLeftEvent != null)
                    PlayerSwipeLeftEvent();
            }
            else if (PlayerSwipeRightEvent != null)
            {
                PlayerSwipeRightEvent();
            }
        }
    }
}
