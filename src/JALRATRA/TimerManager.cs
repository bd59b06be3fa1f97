using UnityEngine;
using System.Collections.Generic;
using JALRATRA;
using JALRATRA.TimerControlling;

namespace JALRATRA
{
	internal class TimerManager : IService, ITimerManager
	{
		private List<Timer> _timers;
		public bool Paused;

		public TimerManager()
		{
			_timers = new List<Timer>();
		}

		public void Init()
		{
		}

		/// <summary>
		/// The defaults give a one-shot timer that fires after 1 unit of time with no parameters.
		/// </summary>
		public void AddTimer(OnTimerHandler handler, object[] parameters = null, float time = 1, bool loop = false)
		{
			Timer timer = new Timer(handler, parameters, time, loop);
			_timers.Add(timer);
		}

		/// <summary>
		/// Removes every timer with this handler. It walks backwards so removing one does not skip
		/// a matching timer right after it.
		/// </summary>
		public void StopTimer(OnTimerHandler handler)
		{
			for (int i = _timers.Count - 1; i > -1; i--)
			{
				if (_timers[i]._handler == handler)
				{
					_timers.RemoveAt(i);
				}
			}
		}

		/// <summary>
		/// A finished timer is removed on the frame after it finishes. While Paused is true, no
		/// timer advances.
		/// </summary>
		public void Update()
		{
			if (Paused) return;
			for (int i = _timers.Count - 1; i > -1; i--)
			{
				if (_timers[i].finished == true)
				{
					_timers.RemoveAt(i);
				}
				else
				{
					_timers[i].Update();
				}
			}
		}
	}
}
