using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A sprite shown at its own size, the row being as tall as the sprite plus padding.
/// </summary>
public class UIElementImage : UIElementBase {
    public Image image;

    public UIElementImage setImage(Sprite sprite, float padding) {
        image.sprite = sprite;
        float h = sprite != null ? sprite.rect.height : 0f;
        float w = sprite != null ? sprite.rect.width : 0f;
        image.GetComponent<RectTransform>().sizeDelta = new Vector2(w, h);
        RectTransform own = GetComponent<RectTransform>();
        own.sizeDelta = new Vector2(own.sizeDelta.x, h + padding);
        return this;
    }
}
