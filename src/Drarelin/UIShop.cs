using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Drarelin {
	/// <summary>
	/// The shop popup (ui/popup/ShopPop): one row per item, with its title and a buy button named
	/// after it that shows its price, or that it is bought or locked (its unlockedBy item not bought
	/// yet). Buying goes through ShopStock.TryBuy and tells StateShop; the close button leaves the shop.
	/// </summary>
	public class UIShop : MonoBehaviour {
		public RectTransform list;
		public UIShopItem itemPrefab;
		public Button closeButton;
		public Text coinsText;

		readonly List<UIShopItem> rows = new List<UIShopItem>();

		void Start() {
			if (closeButton != null) closeButton.onClick.AddListener(OnClose);
			Redraw();
		}

		/// <summary>The coin count follows the coins, as the island's does.</summary>
		void Update() {
			double coins = GameController.instance.services.GetService<CoinService>(true).COINS;
			if (coinsText != null) coinsText.text = NumberFormat.formatBigNumber(coins, 3, 3) + "$";
		}

		public void Redraw() {
			foreach (UIShopItem r in rows) {
				if (r != null) Destroy(r.gameObject);
			}
			rows.Clear();
			if (ShopStock.instance == null) return;
			HashSet<ShopItemNames> listed = new HashSet<ShopItemNames>();
			foreach (ShopStockItem ssi in ShopStock.instance.stock) {
				ShopItemDescription desc = ssi.staticData;
				// identical objects are sold one at a time: one row per name, showing the first one still for sale
				if (desc == null || listed.Contains(desc.name)) continue;
				ShopStockItem forSale = ShopStock.instance.stock.Find(s => s.staticData == desc && !s.IsBought());
				listed.Add(desc.name);
				bool locked = desc.unlockedBy != ShopItemNames.NONE && !ShopStock.instance.HasBought(desc.unlockedBy);
				GameObject go = Instantiate(itemPrefab.gameObject, list, false);
				go.name = desc.name.ToString();
				go.SetActive(true);
				UIShopItem row = go.GetComponent<UIShopItem>();
				row.title.text = ("key." + desc.name).Translate(TranslationFailDefault.WARNING);
				row.price.text = forSale == null ? "shop.bought".Translate() : locked ? "shop.locked".Translate() : NumberFormat.formatBigNumber(forSale.price, 2, 3);
				if (row.icon != null) row.icon.overrideSprite = desc.icon;
				row.buyButton.name = go.name;
				row.buyButton.interactable = forSale != null && !locked;
				row.buyButton.onClick.AddListener(() => OnBuy(desc));
				rows.Add(row);
			}
		}

		void OnBuy(ShopItemDescription desc) {
			if (!ShopStock.instance.TryBuy(desc)) {
				Redraw();
				return;
			}
			StateShop state = GameController.instance.GetCurrentState<StateShop>();
			if (state != null) state.OnBoughtShopItem(desc);
			Redraw();
		}

		void OnClose() {
			StateShop state = GameController.instance.GetCurrentState<StateShop>();
			if (state != null) state.ExitShop();
		}

		void OnDestroy() {
			if (closeButton != null) closeButton.onClick.RemoveAllListeners();
		}
	}
}
