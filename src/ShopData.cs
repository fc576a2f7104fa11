/*
 * Serializable data for the shop catalogue. A ScriptableObject lists item descriptions, and each
 * gives a name, category, texts, icon and optional gradient variants, each variant with its own
 * texture, colour, icon and price.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The shop's catalogue, loaded from Resources "shop/ShopData".
/// </summary>
public class ShopData : ScriptableObject
{
    public List<ShopItemDescription> items = new List<ShopItemDescription>();
}

[Serializable]
public class ShopItemDescription
{

    public ShopItemNames name;
    public ShopCategory category;
    public ShopItemNames unlockedBy;
    public string title;
    public string desc; 
    public Sprite icon;
    public ShopItemVariantData variantData;
    public Color defaultCustomizerColor = Color.white;
}

[Serializable]
public class GradientShopData
{
    public Texture2D gradientTexture;
    public Color variantColor;
    public Sprite icon;
    /// <summary>
    /// The price of gradient k, which ShopStockItem sells as variant k + 1.
    /// </summary>
    public double price;
}

[Serializable]
public class ShopItemVariantData
{
    public List<GradientShopData> gradients;
}
