/*
 * Holds one combo badge. SetComboValue writes "x" and the number, and Pop starts a single
 * coroutine that drives scale, then alpha, then destruction, all timed with Time.time.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Drarelin {
	/// <summary>
	/// The "xN" combo badge of an activity: Pop scales it in, holds it, fades it out and destroys it.
	/// </summary>
	public class UIComboDisplay : MonoBehaviour {
		public Text valueText;
		public CanvasGroup group;
		public float popDuration = 0.3f;
		public float holdDuration = 0.7f;
		public float fadeDuration = 0.3f;

		RectTransform _rect;
		/// <summary>
		/// Looks the component up on first use and caches it.
		/// </summary>
		public RectTransform rect {
			get {
				if (_rect == null) _rect = GetComponent<RectTransform>();
				return _rect;
			}
		}

		public int comboValue { get; private set; }

		public void SetComboValue(int value) {
			comboValue = value;
			valueText.text = "x" + value;
		}

		public void Pop() {
			StartCoroutine(PopRoutine());
		}

		IEnumerator PopRoutine() {
			float start = Time.time;
			while (Time.time - start < popDuration) {
				// t runs from 0 toward 1. With popDuration 0.3, a frame at 0.15 s gives t = 0.5.
				// The loop exits before t reaches 1, so the scale is then set to exactly one.
				float t = (Time.time - start) / popDuration;
				rect.localScale = Vector3.one * (float)Easing.CubicEaseOut(t, 0.0, 1.0, 1.0);
				yield return null;
			}
			rect.localScale = Vector3.one;
			yield return new WaitForSeconds(holdDuration);
			start = Time.time;
			while (Time.time - start < fadeDuration) {
				// Without a CanvasGroup the fade is skipped, but the badge still waits
				// fadeDuration before it is destroyed.
				if (group != null) group.alpha = 1f - (Time.time - start) / fadeDuration;
				yield return null;
			}
			// The whole badge object goes, so each instance pops only once.
			Destroy(gameObject);
		}
	}
}
