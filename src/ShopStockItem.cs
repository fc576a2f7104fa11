/*
 * Holds the purchase state of one shop object, and the wrapper list that is saved as the profile's
 * inventory JSON. Variant 0 is the base item at price. A variant k above 0 is catalogue gradient k
 * - 1, with its own price and texture. A currentVariant of -1 means nothing is selected.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using Newtonsoft.Json;
using System.Runtime.Serialization;

[Serializable]
public class ShopStockSave
{
    public List<ShopStockItem> stock = new List<ShopStockItem>();
}

[Serializable]
public class ShopStockItem
{
    /// <summary>
    /// refObject and price are left out of the JSON, and staticData is NonSerialized, so a
    /// deserialized entry carries only its name, object name and purchases.
    /// </summary>
    [JsonIgnore]
    public ShopItemWorldObject refObject;
    [NonSerialized]
    [HideInInspector]
    public ShopItemDescription staticData;
    [HideInInspector]
    [SerializeField]
    ShopItemNames shopItemName;

    [HideInInspector]
    public string gameObjectName;

    [JsonIgnore]
    public double price = 1000;
    [SerializeField]
    public List<int> variantsBought = new List<int>();
    [SerializeField]
    public int currentVariant = -1;

    public ShopItemNames ShopName
    {
        get
        {
            return shopItemName;
        }
        set{
            shopItemName = value;
        }
    }

    /// <summary>
    /// Overwrites the name from staticData before writing, and this also changes the object being
    /// serialized. An entry without staticData is therefore written, and kept, as NONE.
    /// </summary>
    [OnSerializing]
    void OnSerializing(StreamingContext context)
    {
        if(staticData != null)
        {
            shopItemName = staticData.name;
        }
        else
        {
            shopItemName = ShopItemNames.NONE;
        }
    }

    [OnDeserialized]
    void OnDeserialized(StreamingContext context)
    {
       
    }

    /// <summary>
    /// Copies only the purchases and the selection. The name, object link and price stay as they
    /// are.
    /// </summary>
    public void CopyFrom(ShopStockItem ssi)
    {
        variantsBought.Clear();
        foreach(int i in  ssi.variantsBought)
        {
            variantsBought.Add(i);
        }

       currentVariant = ssi.currentVariant;
    }


    public bool IsBought()
    {
        if (currentVariant > -1 || variantsBought.Count > 0)
            return true;
 

        return false;
    }

    public bool VariantForSale(int variantIndex)
    {
        if (variantsBought.Contains(variantIndex))
            return false;

        return true;
    }

    /// <summary>
    /// The non-strict form checks only the price. The strict form also requires the variant not to
    /// be bought already.
    /// </summary>
    public bool CanBuyWith(double coins, int variantIndex, bool strict = false)
    {
        return strict ? VariantForSale(variantIndex) && GetVariantPrice(variantIndex) <= coins : GetVariantPrice(variantIndex) <= coins;
    }


    public bool BuyVariant(int variantIndex)
    {

        if (VariantForSale(variantIndex))
        {
            variantsBought.Add(variantIndex);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Variant 0 costs price. Variant 2 costs gradients[1].price. Variants above 0 need staticData
    /// to be set.
    /// </summary>
    public double GetVariantPrice(int variantIndex){

        if(variantIndex == 0)
        {
            return price;
        }

        GradientShopData gsd = staticData.variantData.gradients[variantIndex - 1];
        return gsd.price;
    }

    /// <summary>
    /// A deep copy made by a JSON round trip. Because price is ignored in JSON, the copy holds the
    /// default 1000, and the name is copied back afterwards.
    /// </summary>
    public ShopStockItem Clone()
    {
        ShopStockItem copy = JsonConvert.DeserializeObject<ShopStockItem>(
                                JsonConvert.SerializeObject(this));
        copy.ShopName = shopItemName;
        return copy;
    }

    /// <summary>
    /// Objects keep their material unchanged. currentVariant 0 or -1 gives vi below 0 and restores
    /// the original material, while currentVariant 3 applies the texture of gradients[2].
    /// </summary>
    public void ApplyVariant()
    {
        if (staticData.category == ShopCategory.Objets)
            return;

        int vi = currentVariant - 1;

        if(vi < 0)
        {
            refObject.ResetTexture();
            return;
        }

        GradientShopData gsd = staticData.variantData.gradients[vi];
        refObject.SetTexture(gsd.gradientTexture);
    }


}
