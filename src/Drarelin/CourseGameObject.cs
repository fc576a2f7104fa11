using UnityEngine;

namespace Drarelin
{
	/// <summary>
	/// The run activity's object: the track the cat runs on, and the four butterfly prefabs (common,
	/// normal, rare, extraordinary).
	/// </summary>
	public class CourseGameObject : BaseActivityObject
	{
		public GameObject butterflyPrefab1;
		public GameObject butterflyPrefab2;
		public GameObject butterflyPrefab3;
		public GameObject butterflyPrefab4;
		/// <summary>Runs the track animation while the activity plays.</summary>
		public Animator animator;

		private float _speed = 1f;
		/// <summary>Track animation speed; taps raise it.</summary>
		public float speed
		{
			get { return _speed; }
			set
			{
				_speed = value;
				if (animator != null) { animator.speed = value; }
			}
		}

		private bool _animating;
		public bool isAnimating { get { return _animating; } }

		public void StartAnimation()
		{
			_animating = true;
			if (animator != null)
			{
				animator.enabled = true;
				animator.speed = _speed;
			}
		}

		public void StopAnimation()
		{
			_animating = false;
			if (animator != null) { animator.enabled = false; }
		}
	}
}
