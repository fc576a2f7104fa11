using UnityEngine;
using UnityEngine.UI;

namespace Drarelin {
	/// <summary>
	/// View of one popup (ui/popup/Popup, or a custom asset carrying this component): title,
	/// message, up to two buttons, an optional top image and share buttons, and a background that
	/// closes it when canKillOnMouseClickOut.
	/// </summary>
	public class UIPopup : MonoBehaviour {
		public Text title;
		public Text message;
		public Button btn1;
		public Text btn1Label;
		public Button btn2;
		public Text btn2Label;
		public Image topImage;
		public Button background;
		public Image backgroundImage;
		public RectTransform window;
		public UIElementShareButtons shareButtons;

		protected UIPopupManager manager;
		public UIPopupData data;

		public virtual void Setup(UIPopupManager manager, UIPopupData data) {
			this.manager = manager;
			this.data = data;

			SetText(title, data.title);
			SetText(message, data.message);
			if (topImage != null) {
				topImage.gameObject.SetActive(data.topImage != null);
				if (data.topImage != null) topImage.overrideSprite = data.topImage;
			}

			// A popup with no label and no click-out still gets an OK button, so it can be closed.
			string label1 = data.btn1Label;
			if (string.IsNullOrEmpty(label1) && string.IsNullOrEmpty(data.btn2Label) && !data.canKillOnMouseClickOut && string.IsNullOrEmpty(data.customAsset)) {
				label1 = "label_ok".Translate();
			}
			SetupButton(btn1, btn1Label, label1, () => manager.OnPopupButton(data, data.btn1Action));
			SetupButton(btn2, btn2Label, data.btn2Label, () => manager.OnPopupButton(data, data.btn2Action));

			if (background != null) {
				background.onClick.AddListener(OnBackground);
			}
			if (backgroundImage != null && data.transparentBackground) {
				Color c = backgroundImage.color;
				c.a = 0f;
				backgroundImage.color = c;
			}
			if (window != null && data.forceFullScreen) {
				window.anchorMin = Vector2.zero;
				window.anchorMax = Vector2.one;
				window.offsetMin = Vector2.zero;
				window.offsetMax = Vector2.zero;
			}
			if (shareButtons != null) {
				shareButtons.gameObject.SetActive(data.shareable && data.shareData != null);
				shareButtons.shareData = data.shareData;
			}
		}

		/// <summary>
		/// The data's text, else the view's own text (a key, translated), else hidden.
		/// </summary>
		static void SetText(Text t, string value) {
			if (t == null) return;
			if (!string.IsNullOrEmpty(value)) t.text = value;
			else if (!string.IsNullOrEmpty(t.text)) t.text = t.text.Translate(TranslationFailDefault.KEY);
			t.gameObject.SetActive(!string.IsNullOrEmpty(t.text));
		}

		void SetupButton(Button b, Text label, string text, UnityEngine.Events.UnityAction onClick) {
			if (b == null) return;
			bool on = !string.IsNullOrEmpty(text);
			b.gameObject.SetActive(on);
			if (!on) return;
			if (label != null) label.text = text;
			b.onClick.AddListener(onClick);
		}

		void OnBackground() {
			if (data != null && data.canKillOnMouseClickOut && manager != null) {
				manager.Close(data);
			}
		}

		/// <summary>
		/// For custom views: closes this popup.
		/// </summary>
		public void Close() {
			if (manager != null && data != null) manager.Close(data);
		}

		protected virtual void OnDestroy() {
			if (btn1 != null) btn1.onClick.RemoveAllListeners();
			if (btn2 != null) btn2.onClick.RemoveAllListeners();
			if (background != null) background.onClick.RemoveAllListeners();
		}
	}
}
