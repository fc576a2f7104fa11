/*
 * Base for the UI elements here. Awake caches the element's RectTransform and nearest parent
 * Canvas. The setters return the element so calls can be chained, and visible switches the
 * GameObject on and off. Subclasses override TranslateNow, SetError, HideError and Destroy and
 * call the base version.
 */
using UnityEngine;

public class UIElementBase : MonoBehaviour {
    /// <summary>
    /// This field hides the inherited Object.name, so setName changes only this string, not the
    /// GameObject's name.
    /// </summary>
    public string name;

    protected Canvas canvasParent;

    protected RectTransform rect;
    protected RectTransform parentRect;

    [HideInInspector]
    public bool destroyed;

    virtual public void Awake() {
        this.rect = this.GetComponent<RectTransform>();
        this.canvasParent = this.GetComponentInParent<Canvas>();

        // parentRect starts as the element's own rect until SetParentRect replaces it.
        this.parentRect = this.GetComponent<RectTransform>();
    }

    public UIElementBase SetParentRect(RectTransform r) {
        this.parentRect = r;
        return this;
    }


    public UIElementBase SetSiblingIndex(int index) {
        this.rect.SetSiblingIndex(index);
        return this;
    }

    public virtual void TranslateNow() {

    }

    public virtual void Start() {

    }

    public UIElementBase setName(string value) {
        this.name = value;
        return this;
    }

    protected bool _visible = true;
    public bool visible {
        get {
            return _visible;
        }
        set {
            // Assigning the current value does nothing, so Show and Hide never run twice in a row
            // through the property.
            if (this._visible != value) {
                if (value) {
                    Show();
                } else {
                    Hide();
                }
                this._visible = value;
            }
        }
    }
    /// <summary>
    /// The setter runs it before visible changes; direct calls only act while visible.
    /// </summary>
    public virtual void Hide() {
        if (this.visible) {
            this.rect.gameObject.SetActive(false);
        }
    }

    public virtual void Show() {
        if (!this.visible) {
            this.rect.gameObject.SetActive(true);
        }
    }

    public virtual void SetError(string errorString) {
        // The base only clears on null or empty; subclasses display non-empty errors.
        if (string.IsNullOrEmpty(errorString)) {
            HideError();
        }
    }

    public virtual void HideError() {}

    public virtual void Destroy() {
        // Only sets the flag; the GameObject itself is not destroyed here.
        this.destroyed = true;

    }

}
