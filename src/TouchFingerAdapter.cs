/*
 * Exposes Unity's finger touches through ITouchAdapter, building a fresh list of wrappers on every
 * read of Touches.
 */
using UnityEngine;
using System.Collections.Generic;

public class TouchFingerAdapter : ITouchAdapter {

	public List<ITouchAdapterEntry> Touches {
		get {
			List<ITouchAdapterEntry> adapterEntries = new List<ITouchAdapterEntry> ();
			foreach (Touch touch in Input.touches) {
				adapterEntries.Add (new TouchFingerEntry (touch));
			}
			return adapterEntries;
		}
	}

	/// <summary>
	/// Holds a copy of one frame's Touch, since Touch is a struct, and uses its fingerId as the id.
	/// </summary>
	public class TouchFingerEntry : ITouchAdapterEntry {

		public int Id { get; private set; }

		public TouchAdapterPhase Phase {
			 get {
				TouchAdapterPhase tapPhase = TouchAdapterPhase.ENDED;
				switch (_touch.phase) {
					case TouchPhase.Began:
						tapPhase = TouchAdapterPhase.BEGUN;
						break;
					case TouchPhase.Moved:
						tapPhase = TouchAdapterPhase.MOVING;
						break;
					case TouchPhase.Stationary:
						 tapPhase = TouchAdapterPhase.STATIONARY;
						break;
					case TouchPhase.Ended:
					// Canceled is reported as ENDED, so the event manager finishes the touch the
					// same way as a lifted finger.
					case TouchPhase.Canceled:
						
						tapPhase = TouchAdapterPhase.ENDED;
						break;
						
				}
				return tapPhase;
			}
		}
	
		public Vector2 Position { 
			get {
				return _touch.position;
			}
		}

		private Touch _touch;
		
		public TouchFingerEntry (Touch touch) {
			_touch = touch;
			Id = _touch.fingerId;
		}

	}
}
