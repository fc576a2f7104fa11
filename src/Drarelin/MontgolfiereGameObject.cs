using System;
using UnityEngine;

namespace Drarelin
{
	/// <summary>
	/// The balloon activity's object. Its trigger collider reports what it touches (coins named
	/// "PIECE...", letters named "Lettre_...") through OnTriggerEntered.
	/// </summary>
	public class MontgolfiereGameObject : BaseActivityObject
	{
		/// <summary>Where the cat sits in the basket.</summary>
		public GameObject basketBase;
		/// <summary>Plays the balloon's idle animation while animate is set.</summary>
		public Animator animator;

		public event Action<Collider> OnTriggerEntered;

		private bool _animate;
		public bool animate
		{
			get { return _animate; }
			set
			{
				_animate = value;
				if (animator != null) { animator.enabled = value; }
			}
		}

		void OnTriggerEnter(Collider other)
		{
			if (OnTriggerEntered != null) { OnTriggerEntered(other); }
		}

		/// <summary>Back to the place and rotation it had when the scene started.</summary>
		public void ResetPosition()
		{
			transform.position = startPosition;
			transform.rotation = startRotation;
		}
	}
}
