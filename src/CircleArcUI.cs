using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A ring drawn by its Image: arcLength (0..1) is the part of the circle shown, radius and
/// innerRadius (0..1 of the image) its outer and inner edges. UpdateDisplay applies the values.
/// </summary>
public class CircleArcUI : MonoBehaviour {
    public Image image;
    public float arcLength = 1f;
    public float radius = 1f;
    public float innerRadius = 0.8f;

    [SerializeField] Color _color = Color.white;
    Material material;

    public Color color {
        get { return _color; }
        set {
            _color = value;
            if (image != null) image.color = value;
        }
    }

    void Awake() {
        if (image == null) image = GetComponent<Image>();
    }

    /// <summary>
    /// Gives this ring its own copy of the material, so its values don't change other rings.
    /// </summary>
    public void SetupMaterial() {
        if (image == null) image = GetComponent<Image>();
        if (image != null && image.material != null) {
            material = new Material(image.material);
            image.material = material;
        }
    }

    public void UpdateDisplay() {
        if (image == null) image = GetComponent<Image>();
        if (image == null) return;
        image.fillAmount = Mathf.Clamp01(arcLength);
        image.color = _color;
        if (material != null) {
            material.SetFloat("_Radius", radius);
            material.SetFloat("_InnerRadius", innerRadius);
            material.SetFloat("_ArcLength", arcLength);
        }
    }
}
