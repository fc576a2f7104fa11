using UnityEngine;
using QuickFSM;

namespace Drarelin
{
	/// <summary>
	/// A fruit of the smoothie activity, moved by its FruitState machine (rising when thrown, then
	/// falling in a lane in front of the camera, or leaving). OnDeath is raised once it is below
	/// the view.
	/// </summary>
	public class SmoothieFruitBehaviour : MonoBehaviour
	{
		/// <summary>Taken off the velocity each second while rising.</summary>
		public static Vector3 gravity = Vector3.up * 15f;

		public delegate void FruitEvent(SmoothieFruitBehaviour fruit);
		public FruitEvent OnDeath;

		[HideInInspector] public SmoothieBehaviour behaviour;
		/// <summary>Falling fruits are moved into this container in front of the camera.</summary>
		[HideInInspector] public GameObject cameraFrontContainer;
		[HideInInspector] public MiniStateMachine state;

		public BoxCollider makeupCollider;
		[HideInInspector] public Vector3 centerColliderPos;

		[HideInInspector] public Vector3 velocity;
		[HideInInspector] public Vector3 angularVelocityAxis = Vector3.forward;
		[HideInInspector] public float angularVelocity;

		void Awake()
		{
			if (makeupCollider == null) { makeupCollider = GetComponent<BoxCollider>(); }
			if (makeupCollider == null) { makeupCollider = gameObject.AddComponent<BoxCollider>(); }
			centerColliderPos = makeupCollider.center;
			state = GetComponent<MiniStateMachine>();
			if (state == null) { state = gameObject.AddComponent<MiniStateMachine>(); }
			state.SwitchState<FruitIdleState>(this);
		}
	}
}
