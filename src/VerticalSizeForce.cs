/*
 * Keeps this RectTransform's height equal to a content RectTransform's height plus bottomPadding,
 * every frame and in the editor; content of 400 with padding 24 gives 424.
 */
using UnityEngine;

[ExecuteInEditMode]
public class VerticalSizeForce : MonoBehaviour
{
    public RectTransform thisRect;
    public RectTransform content;
    public float bottomPadding;

    public void UpdateContent()
    {
        // Includes this object itself, which the loop skips, and deeper descendants; the first
        // other active one becomes content.
        RectTransform[] rects = this.GetComponentsInChildren<RectTransform>();
        foreach (RectTransform rect in rects)
        {
            if (rect != thisRect && rect.gameObject.activeSelf)
            {
                content = rect;
                break;
            }
        }
    }

    void Awake()
	{
        thisRect = GetComponent<RectTransform>();
        UpdateContent();
    }

	void Update()
	{
        if (thisRect != null && content != null)
        {
            thisRect.sizeDelta = new Vector2(thisRect.sizeDelta.x, content.sizeDelta.y + bottomPadding);
        }
    }
}
