/*
 * Holds per-enemy state set in the inspector: transforms, waypoints, speed, animation, punch and
 * blow flags, a particle object, and private fields for a shine effect.
 */
using UnityEngine;
namespace JALRATRA
{
	public class Enemy : MonoBehaviour
	{
			public Transform _myTransform;
		public Transform _endRunTransform;
		public Animation anim;

		public Transform[] _waypoints = new Transform[5];
		public int currentWayPoint;
		public Transform targetWayPoint;
		public float speed = 4.5f;

		public string _jump;

		public bool isPunchedNow;
		public bool _isBlowing;

		public GameObject particle;

		private SkinnedMeshRenderer _skinMeshRend;
		private float _shinesValue = 0.5f;
		private bool _shinesSwitcher;
	}
}
