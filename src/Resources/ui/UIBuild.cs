/*
 * Builds Unity UI pieces from scratch. Each helper creates a GameObject with a RectTransform, adds
 * the components a view script expects, and returns the main component so the caller can store it.
 * Layout uses anchors only. Place pins a node to a fraction of its parent with zero offsets, and
 * Row makes a top-anchored, full-width strip of fixed height for form elements. Texts default to
 * Dark, and named sprites come from Sprite.CreatePlaceholder instead of art.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Helpers for the UI view builders (the prefabs under ui/): plain GameObjects with the Unity UI
/// components the game scripts look up, laid out with anchors. No art: blank placeholder sprites.
/// </summary>
public static class UIBuild {
    /// <summary>
    /// Dark is the default text colour. Light is the slider fill colour, and the view builders pass
    /// it to their overlay texts.
    /// </summary>
    public static readonly Color Dark = new Color32(17, 65, 93, 255);
    public static readonly Color Light = new Color32(255, 241, 212, 255);

    /// <summary>
    /// Every node gets a RectTransform when it is created. A null parent leaves it at the scene
    /// root, as the view roots are. SetParent with false keeps the local anchors and size instead
    /// of adjusting them to keep the world position.
    /// </summary>
    public static GameObject Node(string name, Transform parent) {
        GameObject go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    public static RectTransform Rect(GameObject go) {
        return go.GetComponent<RectTransform>();
    }

    /// <summary>
    /// Fills the parent between the given anchors (0..1), with no offset.
    /// </summary>
    public static RectTransform Place(GameObject go, float xMin, float yMin, float xMax, float yMax) {
        // With zero offsets the rect is exactly the anchor box. For example, Place(go, 0.1, 0.55,
        // 0.9, 0.65) on a 1000 by 2000 parent gives a rect 800 wide and 200 high.
        RectTransform r = Rect(go);
        r.anchorMin = new Vector2(xMin, yMin);
        r.anchorMax = new Vector2(xMax, yMax);
        r.offsetMin = Vector2.zero;
        r.offsetMax = Vector2.zero;
        return r;
    }

    /// <summary>
    /// Fills the whole parent.
    /// </summary>
    public static RectTransform Stretch(GameObject go) {
        return Place(go, 0f, 0f, 1f, 1f);
    }

    /// <summary>
    /// A full-width row of the given height (a form element's root).
    /// </summary>
    public static GameObject Row(string name, float height) {
        // The anchors span the top edge, so the width follows the parent (sizeDelta.x is 0) while
        // the height stays fixed. The top pivot makes the row extend downward from the parent's
        // top edge.
        GameObject go = Node(name, null);
        RectTransform r = Rect(go);
        r.anchorMin = new Vector2(0f, 1f);
        r.anchorMax = new Vector2(1f, 1f);
        r.pivot = new Vector2(0.5f, 1f);
        r.sizeDelta = new Vector2(0f, height);
        return go;
    }

    /// <summary>
    /// With no sprite name the image is a plain coloured rectangle; otherwise it gets the
    /// placeholder sprite for that name.
    /// </summary>
    public static Image Image(string name, Transform parent, Color color, string sprite = null) {
        GameObject go = Node(name, parent);
        Image img = go.AddComponent<Image>();
        img.color = color;
        if (sprite != null) img.sprite = Sprite.CreatePlaceholder(sprite);
        return img;
    }

    /// <summary>
    /// A null color falls back to Dark, and rich text is always on.
    /// </summary>
    public static Text Text(string name, Transform parent, string text = "", int size = 40, TextAnchor anchor = TextAnchor.MiddleLeft, Color? color = null) {
        GameObject go = Node(name, parent);
        Text t = go.AddComponent<Text>();
        t.text = text;
        t.fontSize = size;
        t.alignment = anchor;
        t.color = color ?? Dark;
        t.supportRichText = true;
        t.raycastTarget = false; // texts are read, not touched
        return t;
    }

    /// <summary>
    /// Builds the TextMeshPro counterpart of Text; it also uses Dark and is never a raycast target.
    /// </summary>
    public static TextMeshProUGUI Mesh(string name, Transform parent, string text = "", float size = 40f) {
        GameObject go = Node(name, parent);
        TextMeshProUGUI t = go.AddComponent<TextMeshProUGUI>();
        t.text = text;
        t.fontSize = size;
        t.color = Dark;
        t.raycastTarget = false;
        return t;
    }

    /// <summary>
    /// A button with a background image and a "Text" label child.
    /// </summary>
    public static Button Button(string name, Transform parent, string label = null, int size = 40) {
        // The background Image is the button's target graphic for its tint changes. A null label
        // adds no child. Any other label, even an empty one, adds a stretched, centred "Text"
        // child.
        GameObject go = Node(name, parent);
        Image img = go.AddComponent<Image>();
        img.color = Color.white;
        Button b = go.AddComponent<Button>();
        b.targetGraphic = img;
        if (label != null) {
            Stretch(Text("Text", go.transform, label, size, TextAnchor.MiddleCenter).gameObject);
        }
        return b;
    }

    /// <summary>
    /// An input field with "Text" and "Placeholder" children.
    /// </summary>
    public static InputField Input(string name, Transform parent, string placeholder = "") {
        GameObject go = Node(name, parent);
        Image img = go.AddComponent<Image>();
        img.color = Color.white;
        // The placeholder and the typed text share the same box, inset 3% on each side, so the
        // hint shows exactly where typing will appear.
        InputField f = go.AddComponent<InputField>();
        f.targetGraphic = img;
        Text ph = Text("Placeholder", go.transform, placeholder, 36, TextAnchor.MiddleLeft, new Color(0.4f, 0.4f, 0.4f, 1f));
        Place(ph.gameObject, 0.03f, 0f, 0.97f, 1f);
        Text tx = Text("Text", go.transform, string.Empty, 36);
        Place(tx.gameObject, 0.03f, 0f, 0.97f, 1f);
        f.textComponent = tx;
        f.placeholder = ph;
        return f;
    }

    /// <summary>
    /// A toggle: box image, "Checkmark" graphic inside it.
    /// </summary>
    public static Toggle Toggle(string name, Transform parent, bool isOn = false) {
        GameObject go = Node(name, parent);
        Image box = go.AddComponent<Image>();
        box.color = Color.white;
        // The checkmark is inset 20% on each side and drawn in Dark. The Toggle shows or hides it
        // through graphic.
        Toggle t = go.AddComponent<Toggle>();
        t.targetGraphic = box;
        Image check = Image("Checkmark", go.transform, Dark);
        Place(check.gameObject, 0.2f, 0.2f, 0.8f, 0.8f);
        t.graphic = check;
        t.isOn = isOn;
        return t;
    }

    /// <summary>
    /// The slider has a translucent background and a Light fill over a stretched fill area, with no
    /// handle. Its range is 0 to 1, so its value is a fraction.
    /// </summary>
    public static Slider Slider(string name, Transform parent) {
        GameObject go = Node(name, parent);
        Image bg = go.AddComponent<Image>();
        bg.color = new Color(1f, 1f, 1f, 0.3f);
        Slider s = go.AddComponent<Slider>();
        GameObject area = Node("Fill Area", go.transform);
        Stretch(area);
        Image fill = Image("Fill", area.transform, Light);
        Stretch(fill.gameObject);
        s.fillRect = fill.rectTransform;
        s.targetGraphic = bg;
        s.minValue = 0f;
        s.maxValue = 1f;
        return s;
    }

    public static TMP_Dropdown Dropdown(string name, Transform parent) {
        GameObject go = Node(name, parent);
        Image img = go.AddComponent<Image>();
        img.color = Color.white;
        TMP_Dropdown d = go.AddComponent<TMP_Dropdown>();
        d.targetGraphic = img;
        // The caption takes 3–90% of the width, leaving the right end free.
        TextMeshProUGUI caption = Mesh("Label", go.transform, string.Empty, 40f);
        Place(caption.gameObject, 0.03f, 0f, 0.9f, 1f);
        d.captionText = caption;
        return d;
    }

    /// <summary>
    /// Alpha defaults to 1; callers pass 0 for parts that start invisible.
    /// </summary>
    public static CanvasGroup Group(GameObject go, float alpha = 1f) {
        CanvasGroup g = go.AddComponent<CanvasGroup>();
        g.alpha = alpha;
        return g;
    }

    /// <summary>
    /// Named blank sprites, e.g. one per activity for the activity logos.
    /// </summary>
    public static Sprite[] Sprites(IEnumerable<string> names) {
        // Makes one sprite per name, in order; repeated names give repeated entries.
        List<Sprite> list = new List<Sprite>();
        foreach (string n in names) list.Add(Sprite.CreatePlaceholder(n));
        return list.ToArray();
    }
}
