using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A texture shown at a given size, the row being as tall as the image plus padding.
/// </summary>
public class UIElementRawImage : UIElementBase {
    public RawImage rawImage;

    public UIElementRawImage setTexture(Texture texture) {
        rawImage.texture = texture;
        return this;
    }

    public UIElementRawImage setSize(float width, float height) {
        rawImage.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
        return this;
    }

    public UIElementRawImage setPadding(float padding) {
        RectTransform own = GetComponent<RectTransform>();
        own.sizeDelta = new Vector2(own.sizeDelta.x, rawImage.GetComponent<RectTransform>().sizeDelta.y + padding);
        return this;
    }
}
