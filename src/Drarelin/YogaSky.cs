using UnityEngine;

namespace Drarelin
{
	/// <summary>
	/// The yoga world's sky. Its colour goes from calmColor to intenseColor as the combo grows:
	/// set intensify (0..1), then SetColorLerp.
	/// </summary>
	public class YogaSky : MonoBehaviour
	{
		public Renderer skyRenderer;
		public Color calmColor = Color.white;
		public Color intenseColor = Color.white;

		public double intensify;

		void Awake()
		{
			SetColorLerp();
		}

		public void SetColorLerp()
		{
			if (skyRenderer != null && skyRenderer.sharedMaterial != null)
			{
				skyRenderer.sharedMaterial.color = Color.Lerp(calmColor, intenseColor, Mathf.Clamp01((float)intensify));
			}
		}
	}
}
