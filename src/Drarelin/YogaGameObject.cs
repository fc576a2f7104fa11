using UnityEngine;

namespace Drarelin
{
	/// <summary>
	/// The yoga activity's object: a separate world (sky, balancing cat, divine shine and halo)
	/// shown only while the activity runs.
	/// </summary>
	public class YogaGameObject : BaseActivityObject
	{
		/// <summary>Root of the yoga world, hidden outside the activity.</summary>
		public GameObject world;
		public YogaSky sky;
		public YogaCat cat;
		/// <summary>Shown during the divine phase.</summary>
		public Transform shine;
		/// <summary>Shown outside the divine phase.</summary>
		public Transform halo;

		public void Activate()
		{
			if (world != null) { world.SetActive(true); }
			if (shine != null) { shine.gameObject.SetActive(false); }
			if (halo != null) { halo.gameObject.SetActive(true); }
			if (sky != null)
			{
				sky.intensify = 0;
				sky.SetColorLerp();
			}
		}

		public void Deactivate()
		{
			if (world != null) { world.SetActive(false); }
		}
	}
}
