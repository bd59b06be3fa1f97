/*
 * Counts a duration down by frame time and calls a handler with stored parameters when it runs
 * out, then either restarts or marks itself finished.
 */
using UnityEngine;

namespace JALRATRA.TimerControlling
{
    class Timer
    {
        #region PUBLIC_FIELDS

        public OnTimerHandler _handler;
        public bool finished;

        #endregion

        #region PRIVATE_FIELDS

        float _time;
        float _currentTime;
        bool _loop;
        object[] _parameters;

        #endregion

        #region CONSTRUCTOR

        public Timer(OnTimerHandler handler, object[] parameters, float time, bool loop)
        {
            _handler = handler;
            _parameters = parameters;
            _time = time;
            _currentTime = time;
            _loop = loop;
            finished = false;
        }

        #endregion

        #region PUBLIC METHODS

        public void Update()
        {
            _currentTime -= Time.deltaTime;
            // Fires only once the time drops below zero: a 1.0 s timer at 0.25 s frames reaches 0
            // on frame four and fires on frame five.
            if (_currentTime < 0)
            {
                _handler(_parameters);
                if (_loop)
                    _currentTime = _time;
                else
                    finished = true;
            }
        }
        #endregion
    }
}
