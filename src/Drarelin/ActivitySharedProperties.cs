using System;
using UnityEngine;

namespace Drarelin
{
	/// <summary>
	/// Prefabs every activity uses: the combo badge, the big gain text and the sparkles.
	/// </summary>
	[Serializable]
	public class ActivitySharedProperties
	{
		public UIComboDisplay comboDisplay;
		public GameObject bigHitText;
		public GameObject sparkles;
	}
}
