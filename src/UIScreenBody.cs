using UnityEngine;

/// <summary>
/// A fixed block of screen content (from ui/screen_bodies/) that UIFormFactory.createBody places
/// in a form.
/// </summary>
public class UIScreenBody : MonoBehaviour {
    RectTransform _rect;
    public RectTransform rect {
        get {
            if (_rect == null) _rect = GetComponent<RectTransform>();
            return _rect;
        }
    }
}
