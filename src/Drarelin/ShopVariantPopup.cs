using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Drarelin {
	/// <summary>
	/// The colour-variant popup (ui/popup/ShopVariantPop): on start it hands itself to the current
	/// StateCustomizeObject, which fills and drives it.
	/// </summary>
	public class ShopVariantPopup : MonoBehaviour {
		public TextMeshProUGUI titleMesh;
		public Text desc;
		public Image shopIcon;
		public ShopVariantCircle[] variantCircles;
		public Image coinIcon;
		public Text price;
		public Button buyButton;
		public Color priceTextColor = Color.white;
		public Color disabledTextColor = Color.grey;

		void Start() {
			GameController game = GameController.instance;
			StateCustomizeObject state = game != null ? game.GetCurrentState<StateCustomizeObject>() : null;
			if (state != null) {
				state.InitPopup(this);
			}
		}

		void OnDestroy() {
			if (buyButton != null) buyButton.onClick.RemoveAllListeners();
		}
	}
}
