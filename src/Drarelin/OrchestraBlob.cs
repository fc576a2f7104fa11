using System.Collections;
using UnityEngine;

namespace Drarelin
{
	/// <summary>
	/// One singing blob of the orchestra. Taps hit the collider on mat's object; the behaviour tints
	/// it while its note is due and pops it on a good note.
	/// </summary>
	public class OrchestraBlob : MonoBehaviour
	{
		/// <summary>The blob's renderer; its object carries the collider that taps hit.</summary>
		public Renderer mat;
		public Color originalColor = Color.white;
		/// <summary>Water drops fall from here onto the blob.</summary>
		public Transform waterDropSpawnPoints;
		/// <summary>The running tint coroutine, kept so a new highlight can stop it.</summary>
		[HideInInspector] public IEnumerator colorAnimation;

		private Vector3 baseScale;
		private IEnumerator popAnimation;

		void Awake()
		{
			baseScale = transform.localScale;
			ResetColor();
		}

		public void SetColor(Color c)
		{
			if (mat != null && mat.material != null) { mat.material.color = c; }
		}

		public void ResetColor()
		{
			SetColor(originalColor);
		}

		/// <summary>A short bounce: up to 1.2 times its size and back over 0.2 s.</summary>
		public void POP()
		{
			if (popAnimation != null) { StopCoroutine(popAnimation); }
			StartCoroutine(popAnimation = Pop());
		}

		private IEnumerator Pop()
		{
			const float duration = 0.2f;
			for (float t = 0; t < duration; t += Time.deltaTime)
			{
				float k = 1f + 0.2f * Mathf.Sin(t / duration * Mathf.PI);
				transform.localScale = baseScale * k;
				yield return null;
			}
			transform.localScale = baseScale;
			popAnimation = null;
		}
	}
}
