/*
 * A singleton shop inventory that ties the scene's stock entries to their catalogue descriptions
 * and to the player's saved purchases. Start loads the ShopData catalogue, attaches a description
 * to each entry and builds a lookup by world-object name, then waits for the profile.
 * OnProfileReady merges the inventory JSON from the profile into the entries and shows bought
 * objects with their selected variant. Only from then on does SaveShopData run at each save
 * pre-process to write the entries back. TryBuy and the query methods read and change the same
 * stock list, and OnDataUpdate notifies listeners after loads, saves and purchases.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine.Events;
using Newtonsoft.Json;
using Drarelin;

[Serializable]
public class ShopStock : MonoBehaviour {

    /// <summary>
    /// Set in Awake, so other scripts can use it from their Start onward.
    /// </summary>
    public static ShopStock instance;

    [HideInInspector]
    public ShopData shopData;
    [HideInInspector]
    [SerializeField]
    public List<ShopStockItem> stock;
    [HideInInspector]
    public ShopStockSave saveData;


    public UnityEvent OnDataUpdate;

    [HideInInspector]
    public Dictionary<ShopItemNames, ShopStockItem> dic;

    GameController gameController;
    PlayerProfileService playerProfile;
    CoinService coinService;

    void Awake()
    {
        instance = this;

    }

	// Use this for initialization
	void Start () {

        shopData = Resources.Load<ShopData>("shop/ShopData");

        gameController = GameController.instance;
        playerProfile = gameController.playerProfileService;
        coinService = gameController.services.GetService<CoinService>(true);

        // Attaches the first description whose name equals the world object's shopName. Entries
        // that match nothing keep a null staticData.
        foreach (ShopStockItem si in stock)
        {
            foreach (ShopItemDescription id in shopData.items)
            {
                if (si.refObject != null && si.refObject.shopName == id.name)
                {
                    si.staticData = id;
                    break;
                }
                else if(si.refObject == null)
                {
                    Debug.LogWarning("[ShopStock] warning, stock item " + si.ShopName.ToString() + " missing ref object");
                }
            }
        }

        // Keyed by the world object's name. NONE entries and entries without a world object are
        // skipped, and on a duplicate key the first entry is kept.
        dic = new Dictionary<ShopItemNames, ShopStockItem>();
        foreach(ShopStockItem si in stock)
        {

            if(si.ShopName == ShopItemNames.NONE)
            {
                continue;
            }
            
            if(si.refObject == null || si.refObject.shopName == ShopItemNames.NONE)
            {
                continue;
            }


            if (dic.ContainsKey(si.refObject.shopName))
            {
                Debug.LogError("[ShopStock] shop dic already contains " + si.refObject.shopName.ToString() + " key");
                continue;
            }

            dic.Add(si.refObject.shopName, si);

        }


        // On charge les achats à partir du moment où le profil est confirmé
        gameController.OnProfileReady.AddEventListener(OnProfileReady);

    }

    /// <summary>
    /// The save listener is added only after loading, so no save can write the inventory before the
    /// stored one has been merged in.
    /// </summary>
    void OnProfileReady()
    {
        LoadShopData();

        // On sauve les informations d'équipement lors du processus de save
        gameController.OnSavePreProcess.AddEventListener(SaveShopData);
    }

    void OnDestroy()
    {
        if(gameController != null)
        {
            gameController.OnProfileReady.RemoveEventListener(OnProfileReady);
            gameController.OnSavePreProcess.RemoveEventListener(SaveShopData);
        }
    }

    /// <summary>
    /// Malformed JSON is logged and leaves temp null, and that case is handled like having no saved
    /// stock.
    /// </summary>
    void LoadShopData()
    {
        string serialized = playerProfile.profileData.inventory;
        ShopStockSave temp = null;
        try
        {
            temp = JsonConvert.DeserializeObject<ShopStockSave>(playerProfile.profileData.inventory);
        }
        catch (Exception)
        {
            Debug.LogError("[ShopStock] couldn't deserialize inventory");
            
        }

        // A null inventory, or one such as "{}" with an empty stock, gives a fresh saveData and
        // leaves the entries at their scene defaults.
        if (temp != null && temp.stock.Count > 0)
        {
            Debug.Log("[ShopStock] saved stock has " + temp.stock.Count);
            int c = 0;

            foreach (ShopStockItem esi in temp.stock)
            {
                foreach(ShopStockItem si in stock)
                {
                    // An entry must match on both item name and GameObject name. Identical items
                    // on different objects therefore keep separate purchases, and a saved entry
                    // whose object was renamed is ignored.
                    if(si.ShopName == esi.ShopName && si.refObject != null && si.refObject.gameObject.name == esi.gameObjectName)
                    {
                        si.CopyFrom(esi);
                        c++;
                    }
                }
            }

            Debug.Log("[ShopStock] copied " + c);
        }
        else
        {
            saveData = new ShopStockSave();
        }


        // A bought entry's object is shown, and its selected gradient or original material is
        // applied.
        foreach (ShopStockItem esi in stock)
        {
            if(esi.IsBought())
            {
                esi.refObject.gameObject.SetActive(true);
                esi.ApplyVariant();
            }
        }

        OnDataUpdate.Invoke();
    }

    /// <summary>
    /// Rebuilds saveData from the current stock and writes it as JSON into the profile's inventory.
    /// </summary>
    void SaveShopData()
    {
        if (saveData != null) saveData.stock.Clear();
        else saveData = new ShopStockSave();


        foreach(ShopStockItem esi in stock)
        {
            // The clone goes through JSON, so refObject and staticData are not carried over and
            // are filled in here.
            ShopStockItem esiCopy = esi.Clone();
            esiCopy.gameObjectName = esi.refObject != null ? esi.refObject.gameObject.name : null;
            // the saved name is taken from staticData (ShopStockItem.OnSerializing), which Clone leaves out
            esiCopy.staticData = esi.staticData;

            saveData.stock.Add(esiCopy);
        }

        // When serialization throws, "{}" is written instead, and LoadShopData later reads that as
        // no saved stock.
        string serialized = "{}";
        try
        {
            serialized = JsonConvert.SerializeObject(saveData);

        }
        catch(Exception)
        {
            Debug.LogError("Couldn't serialize shop.");
        }

        playerProfile.profileData.inventory = serialized;
        OnDataUpdate.Invoke();
    }

    


    /// <summary>
    /// True when any entry of that name has at least one bought variant.
    /// </summary>
    public bool HasBought(ShopItemNames itemName)
    {
        foreach(ShopStockItem i in stock)
        {
            if (i.ShopName == itemName && i.variantsBought.Count > 0)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Only marks the save as dirty. The purchase itself has already been recorded on the entry.
    /// </summary>
    public void OnItemVariantBought(ShopStockItem si)
    {
        gameController.SetSaveDirty();

    }

    /// <summary>
    /// Matches the world object by reference and returns null when no entry points to it.
    /// </summary>
    public ShopStockItem GetShopStockItemFromObject(ShopItemWorldObject siwo)
    {
        foreach (ShopStockItem ssi in stock)
        {
            if (ssi.refObject == siwo)
                return ssi;
        }

        return null;
    }

    /// <summary>
    /// With no break in the loop, the last entry of that name is the one checked. With 3 gradients
    /// and variants 0, 1 and 2 bought, k = 2 checks variant 3, finds it missing and returns true.
    /// </summary>
    public bool HasVariantsAvailable(ShopItemNames itemName)
    {
        ShopStockItem stockItem = null;
        foreach(ShopStockItem i in stock)
        {
            if (i.ShopName == itemName)
                stockItem = i;
        }

        if(stockItem == null)
        {
            Debug.LogError("[ShopStock] HasVariantsAvailable couldn't find " + itemName + " in stock.");
            return false;
        }

        // Variant k + 1 is gradient k; the base variant 0 is not one of them.
        for (int k = 0; k < stockItem.staticData.variantData.gradients.Count; k++)
        {
            if (!stockItem.variantsBought.Contains(k + 1))
                return true;
        }

        return false;
    }


    /// <summary>
    /// Buys the base variant on the first entry of that name with a world object and nothing selected. Identical items
    /// are therefore bought one object at a time.
    /// </summary>
    public bool TryBuy(ShopItemDescription si)
    {
        Debug.Log("Want to buy " + si.name);
        ShopStockItem buyableStockItem = null;
        foreach(ShopStockItem ssi in stock)
        {

            // A currentVariant below 0 means the entry has nothing selected yet, so it has not
            // been bought.
            if( ssi.currentVariant < 0 && ssi.ShopName == si.name && ssi.refObject != null)
            {
                buyableStockItem = ssi;
                break;
            }
        }

        if (buyableStockItem == null)
            return false;

        // Compares against the base variant's price. When coins are short the method fails without
        // spending anything.
        if (coinService.COINS < buyableStockItem.price)
            return false;

        // Selects and records the base variant before charging the coins and marking the save
        // dirty.
        buyableStockItem.currentVariant = 0;
        buyableStockItem.variantsBought.Add(0);
        coinService.RemoveCoins(ActivityName.Boutique, buyableStockItem.price);
        gameController.SetSaveDirty();
        OnDataUpdate.Invoke();
        return true;
    }
}
