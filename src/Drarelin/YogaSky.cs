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

		private Color _color;
		public Color currentColor { get { return _color; } }

		void Awake()
		{
			SetColorLerp();
		}

		public void SetColorLerp()
		{
			_color = Color.Lerp(calmColor, intenseColor, Mathf.Clamp01((float)intensify));
			if (skyRenderer != null && skyRenderer.sharedMaterial != null)
			{
				skyRenderer.sharedMaterial.color = _color;
			}
		}
	}
}
