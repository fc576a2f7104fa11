using UnityEngine;
using UnityEngine.UI;

namespace Drarelin {
	/// <summary>
	/// One colour choice of the variant popup: a coloured disc (back) and a ring shown when selected.
	/// </summary>
	public class ShopVariantCircle : MonoBehaviour {
		public Button button;
		public Image back;
		public GameObject selection;

		public void SetColor(Color c) {
			back.color = c;
		}

		public void SetSelected(bool selected) {
			if (selection != null) selection.SetActive(selected);
		}

		void OnDestroy() {
			if (button != null) button.onClick.RemoveAllListeners();
		}
	}
}
