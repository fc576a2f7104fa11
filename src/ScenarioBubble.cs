/*
 * Shows or hides a text bubble by one rule: visible only when enabled, when a scenario is present
 * and while credits are not running. Each setter stores one flag and then recomputes, so callers
 * may change the flags in any order.
 */
using UnityEngine;
using TMPro;

using Drarelin;

public class ScenarioBubble : MonoBehaviour
{
    public CanvasGroup group;
    public TextMeshProUGUI text;

    /// <summary>
    /// Holds whichever bubble ran Awake last; other scripts reach the bubble through it.
    /// </summary>
    public static ScenarioBubble instance;

    private bool _enabled = false;
    private bool _hasScenario = false;
    private bool _inCredits = false;

    private void Awake()
    {
        instance = this;
        text.text = " ";
        group.alpha = 0f;
        group.blocksRaycasts = false;
    }

    public void SetEnabled(bool value)
    {
        this._enabled = value;
        UpdateDisplay();
    }

    public void SetHasScenario(bool value)
    {
        this._hasScenario = value;
        UpdateDisplay();
    }

    public void SetIsInCredits(bool value)
    {
        this._inCredits = value;
        UpdateDisplay();
    }

    private void UpdateDisplay()
    {
        // Example: enabled and with a scenario but in credits gives false, so alpha becomes 0.
        bool shouldShow = this._enabled && this._hasScenario && !this._inCredits;

        if (group != null)
        {
            group.interactable = shouldShow;
            group.alpha = shouldShow ? 1f : 0f;
        }
    }
}
