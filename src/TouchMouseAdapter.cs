using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// TouchMouseAdapter testing the mouse instead of the finger/ touch system of the mobile.
/// </summary>
public class TouchMouseAdapter : ITouchAdapter {

	// The entries are kept across reads, so each entry's stationary tracking compares with the
	// frame before.
	private readonly List<ITouchAdapterEntry> _touches = new List<ITouchAdapterEntry> {
		new TouchMouseEntry(0),
        new TouchMouseEntry(1)
	};

	public List<ITouchAdapterEntry> Touches {
		get {
			return _touches;
		}
	}

	public class TouchMouseEntry : ITouchAdapterEntry {

		public int Id { get; private set; }

		public TouchMouseEntry (int id) {
			Id = id;
		}

		/// <summary>
		/// MinValue makes sure the first call counts as a new frame.
		/// </summary>
		private int _lastFrameNumber = int.MinValue;
		private Vector3 _lastFramePosition = Vector3.zero;
		private bool UpdateStationary () {
			bool wasStationary = false;
			// Only the first call in a frame compares positions; later calls in the same frame
			// return false.
			if (Time.frameCount != _lastFrameNumber) {
				if (_lastFramePosition == Input.mousePosition) {
					wasStationary = true;
				}
				_lastFrameNumber = Time.frameCount;
				_lastFramePosition = Input.mousePosition;
			}
			return wasStationary;
		}

		public TouchAdapterPhase Phase {
			 get {
				bool wasStationary = UpdateStationary ();
				// Stationary is worked out before the button checks, so the stored position always
				// moves forward.
				if (Input.GetMouseButtonDown (Id)) {
					return TouchAdapterPhase.BEGUN;
				} else if (Input.GetMouseButton (Id)) {
					if (wasStationary) {
						return TouchAdapterPhase.STATIONARY;
					}
					return TouchAdapterPhase.MOVING;
				}
				return TouchAdapterPhase.ENDED;
			}
		}
	
		public Vector2 Position { 
			 get {
				return new Vector2 (Input.mousePosition.x, Input.mousePosition.y);
			}
		}

	}
}
