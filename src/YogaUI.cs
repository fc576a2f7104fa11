/*
 * Activity screen holding a debug text and a GameObject reference, with no behaviour of its own.
 */
using UnityEngine;
using TMPro;

public class YogaUI : ActivityUI {
    public TextMeshProUGUI debugText;
    public GameObject gost;
}
