using UnityEngine;

namespace Drarelin
{
	/// <summary>
	/// The cat on the island. It keeps its home place so activities can move it onto their object
	/// and Reset can bring it back. Its hue tints the shared cat material.
	/// </summary>
	public class DrarelinController : MonoBehaviour
	{
		public static DrarelinController instance;

		/// <summary>The cat's model; activities reparent it (the balloon basket, the run track).</summary>
		public GameObject drarelinGO;
		/// <summary>Shared cat material: "_hue" is set from drarelinHue, "_sat" is read by the profile screens.</summary>
		public Material drarelinMaterial;
		public AudioSource audioSource;
		public Animator animator;

		/// <summary>The cat's colour hue, 0..1; registration saves it in the profile.</summary>
		public float drarelinHue;

		private float _speed = 1f;
		/// <summary>Animation speed of the cat; activities raise it as the player taps faster.</summary>
		public float speed
		{
			get { return _speed; }
			set
			{
				_speed = value;
				if (animator != null) { animator.speed = value; }
			}
		}

		private Transform homeParent;
		private Vector3 homeLocalPosition;
		private Quaternion homeLocalRotation;

		void Awake()
		{
			instance = this;
			if (drarelinGO == null) { drarelinGO = gameObject; }
			homeParent = drarelinGO.transform.parent;
			homeLocalPosition = drarelinGO.transform.localPosition;
			homeLocalRotation = drarelinGO.transform.localRotation;
		}

		void Start()
		{
			SetHue(drarelinHue);
		}

		public void SetHue(float hue)
		{
			drarelinHue = hue;
			if (drarelinMaterial != null) { drarelinMaterial.SetFloat("_hue", hue); }
		}

		/// <summary>
		/// Puts the cat on the activity's object. With attach, it is parented to it and follows it;
		/// otherwise it only takes its position and rotation.
		/// </summary>
		public void MoveToActivity(ActivityManager activityManager, bool attach)
		{
			if (activityManager == null || activityManager.activityObject == null) { return; }
			Transform target = activityManager.activityObject.transform;
			if (attach)
			{
				drarelinGO.transform.SetParent(target, false);
				drarelinGO.transform.localPosition = Vector3.zero;
				drarelinGO.transform.localRotation = Quaternion.identity;
			}
			else
			{
				drarelinGO.transform.position = target.position;
				drarelinGO.transform.rotation = target.rotation;
			}
		}

		/// <summary>Back to the home place.</summary>
		public void Reset()
		{
			drarelinGO.transform.SetParent(homeParent, false);
			drarelinGO.transform.localPosition = homeLocalPosition;
			drarelinGO.transform.localRotation = homeLocalRotation;
		}

		void OnDestroy()
		{
			if (instance == this) { instance = null; }
		}
	}
}
