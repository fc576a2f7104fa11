using System.Collections.Generic;
using UnityEngine;

namespace Drarelin
{
	/// <summary>
	/// The smoothie activity. For now it only holds what its fruits read: the level design and the
	/// lanes (x offsets from the left edge of the view) that falling fruits drop in.
	/// </summary>
	public class SmoothieBehaviour : ActivityBehaviour
	{
		public List<float> fruitLanes = new List<float>();
		[HideInInspector] public SmoothieLD smoothieLD;

		public override void Init(ActivityManager mngr)
		{
			createSubObjectOnInit = true;
			base.Init(mngr);
			smoothieLD = mngr.activityLDParams as SmoothieLD;
		}
	}
}
