using System.Collections.Generic;
using Drarelin;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The shop's part of the island (scene/Shop): the ShopStock with one stock entry for each item of
/// the shop's data, and the item's decoration in the world (ShopItemWorldObject, hidden till
/// bought, with a hit box for a tap), in rows in front of the island; the two pivots whose
/// animators play a bought decoration's appearance. Place puts it in the scene with the shop's
/// point of view.
/// </summary>
[ResourceBuilder("scene/Shop")]
public static class ShopBuilder
{
	/// <summary>Instantiates the shop and adds its point of view ("Boutique") to the game's POV collection.</summary>
	public static void Place(GameController game, Transform island)
	{
		UnityEngine.Object.Instantiate(Resources.Load<GameObject>("scene/Shop"));
		MapView view = island.Find("POVs/Boutique").GetComponent<MapView>();
		game.povs.items.Add(new POVCollectionItem { name = ActivityName.Boutique, wide = view, closeup = view, box = island.Find("HitBoxes/Boutique").GetComponent<BoxCollider>() });
	}

	public static GameObject Build()
	{
		GameObject root = new GameObject("Shop");
		ShopStock shop = root.AddComponent<ShopStock>();
		shop.OnDataUpdate = new UnityEvent();
		shop.stock = new List<ShopStockItem>();
		GameObject plant = Pivot("PivotApparitionPlante", root.transform);
		GameObject thing = Pivot("PivotApparitionObjet", root.transform);
		Material material = new Material(Shader.Find("ShopItem"));
		int i = 0;
		foreach (ShopItemDescription item in Resources.Load<ShopData>("shop/ShopData").items)
		{
			// rows of nine, 0.6 apart, between the shop, the swimming spot and the camera
			GameObject go = new GameObject(item.name.ToString());
			go.transform.SetParent(root.transform, false);
			go.transform.position = new Vector3(-2.4f + (i % 9) * 0.6f, 0f, -5f - (i / 9) * 0.6f);
			go.layer = LayerMask.NameToLayer("ActivityHitBox");
			go.AddComponent<MeshRenderer>().sharedMaterial = material;
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.center = new Vector3(0f, 0.25f, 0f);
			box.size = new Vector3(0.5f, 0.5f, 0.5f);
			ShopItemWorldObject siwo = go.AddComponent<ShopItemWorldObject>();
			siwo.shopName = item.name;
			siwo.pivotApparitionPlante = plant;
			siwo.pivotApparitionObjet = thing;
			shop.stock.Add(new ShopStockItem { refObject = siwo, ShopName = item.name, price = Price(item.category) });
			i++;
		}
		return root;
	}

	/// <summary>Small plants 100 000 coins, big plants 10 000 000, objects 1 000 000 000.</summary>
	static double Price(ShopCategory category)
	{
		return category == ShopCategory.Petites_Plantes ? 1e5 : category == ShopCategory.Grande_Plantes ? 1e7 : 1e9;
	}

	/// <summary>A hidden pivot whose first child's animator plays the appearance.</summary>
	static GameObject Pivot(string name, Transform parent)
	{
		GameObject pivot = new GameObject(name);
		pivot.transform.SetParent(parent, false);
		GameObject anim = new GameObject("Apparition");
		anim.transform.SetParent(pivot.transform, false);
		anim.AddComponent<Animator>();
		pivot.SetActive(false);
		return pivot;
	}
}
