using UnityEngine;
using UnityEngine.UI;

namespace Drarelin {
	/// <summary>
	/// One row of the shop: icon, name, price and buy button.
	/// </summary>
	public class UIShopItem : MonoBehaviour {
		public Image icon;
		public Text title;
		public Text price;
		public Button buyButton;

		void OnDestroy() {
			if (buyButton != null) buyButton.onClick.RemoveAllListeners();
		}
	}
}
