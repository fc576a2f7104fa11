using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Drarelin {
	/// <summary>
	/// Marks the Text (or TextMeshPro text) on its object as the translation of key: it is written at
	/// start, again on every localization change, and when Translate gives a new key.
	/// </summary>
	public class MarkedTranslatable : MonoBehaviour {
		public string key;
		bool listening;

		void Start() {
			Apply();
			if (LangService.instance != null) {
				LangService.instance.OnAnyLocalizationChange.AddEventListener(Apply);
				listening = true;
			}
		}

		public void Translate(string newKey) {
			key = newKey;
			Apply();
		}

		void Apply() {
			if (string.IsNullOrEmpty(key)) return;
			string value = key.Translate(TranslationFailDefault.KEY);
			Text t = GetComponent<Text>();
			if (t != null) t.text = value;
			TMP_Text m = GetComponent<TMP_Text>();
			if (m != null) m.text = value;
		}

		void OnDestroy() {
			if (listening && LangService.instance != null) {
				LangService.instance.OnAnyLocalizationChange.RemoveEventListener(Apply);
			}
		}
	}
}
