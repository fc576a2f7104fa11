using UnityEngine;

namespace Drarelin
{
	/// <summary>
	/// The boxing activity's object: the cat with its own Animator (the charge animation), the
	/// punching ball's Animator (left/right hits), the hit effects and the note prefabs that the
	/// boxing behaviour spawns by index.
	/// </summary>
	public class PunchingBallObject : BaseActivityObject
	{
		public GameObject cat;
		public Animator punchingBallAnimator;
		public GameObject chargedFrapFx;
		public GameObject lowFrapFx;
		/// <summary>Note prefabs (UI objects with a RectTransform); BoxeBehaviour uses indices 0 to 8.</summary>
		public GameObject[] notes;
	}
}
