/*
 * A collapsible list row for a Drarelin.RiskPeriod: clicking toggles the more panel and swaps the
 * right and down arrow images, and the open state is written back to rp.opened. Size changes of
 * notes and more, reported through UIRectTransformEventWrap, and each toggle call
 * ForceLayoutRebuild, which pushes the new height up through all enclosing vertical layouts. rp
 * must be assigned before the row is clicked or opened.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Drarelin;
using TMPro;

public class UIRisqueMenuItem : UIElementBase, IPointerClickHandler
{
    public Image icon;
    public Text label;

    public Image down, right;
    public RectTransform more;

    public Text startDateLabel, startDateText;
    public Text startTimeLabel, startTimeText;
    public Text endTimeLabel, endTimeText;

    public Button edit, delete;
    public TextMeshProUGUI notes;

    /// <summary>
    /// Lets the owner freeze the row; while false, ToggleDisplay changes nothing.
    /// </summary>
    [HideInInspector]
    public bool canToggle;

    public Drarelin.RiskPeriod rp;

    protected bool hidden = true;

    public void OnPointerClick(PointerEventData eventData)
    {
        ToggleDisplay();
    }

    public override void Destroy()
    {
        edit.onClick.RemoveAllListeners();
        delete.onClick.RemoveAllListeners();
        base.Destroy();
    }

    /// <summary>
    /// more is shown here and hidden again in Start, so the row begins collapsed with the right
    /// arrow. The wrappers added here make later size changes of notes or more trigger a rebuild on
    /// the next Update. For language id 4 the label font becomes 40 and the arrows are resized,
    /// right tall and down wide.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        more.gameObject.SetActive(true);
        down.gameObject.SetActive(false);
        right.gameObject.SetActive(true);
        canToggle = true;

        Drarelin.UIRectTransformEventWrap noteswrap = notes.gameObject.AddComponent<Drarelin.UIRectTransformEventWrap>();
        noteswrap.onSizeChange.AddEventListener(ForceLayoutRebuild, 0);
        Drarelin.UIRectTransformEventWrap morewrap = more.gameObject.AddComponent<Drarelin.UIRectTransformEventWrap>();
        morewrap.onSizeChange.AddEventListener(ForceLayoutRebuild, 0);

        var langService = Drarelin.GameController.instance.services.GetService<Drarelin.LangService>(true);

        if (langService.currentLanguageId == 4)
        {
            label.fontSize = 40;
            right.rectTransform.sizeDelta = new Vector2(24,40);
            down.rectTransform.sizeDelta = new Vector2(40, 24);
        }
    }

    public override void Start()
    {
        base.Start();
        more.gameObject.SetActive(false);
    }

    /// <summary>
    /// Unlike ToggleDisplay, ignores canToggle and does not rebuild the layout.
    /// </summary>
    public void Open()
    {
        more.gameObject.SetActive(true);
        down.gameObject.SetActive(true);
        right.gameObject.SetActive(false);
        hidden = false;
        rp.opened = true;
    }

    /// <summary>
    /// Returns the new hidden state, or the unchanged one when canToggle is false.
    /// </summary>
    public bool ToggleDisplay()
    {
        if (canToggle)
        {
            if (hidden)
            {
                more.gameObject.SetActive(true);
                down.gameObject.SetActive(true);
                right.gameObject.SetActive(false);
                hidden = false;
            }
            else
            {
                more.gameObject.SetActive(false);
                down.gameObject.SetActive(false);
                right.gameObject.SetActive(true);
                hidden = true;
            }
            rp.opened = !hidden;
            ForceLayoutRebuild();
        }
        return hidden;
    }

    public bool isHidden()
    {
        return hidden;
    }

    /// <summary>
    /// Walks from notes up to the root, marking every VerticalLayoutGroup on the way; the outermost
    /// one found is rebuilt at once and all canvases are updated, so heights are settled before
    /// this returns.
    /// </summary>
    public void ForceLayoutRebuild()
    {

        Transform p = notes.transform;

        //Yes, this is wierd. We need to force notes.preferredHeight calculation.
        notes.text += string.Empty;
        VerticalLayoutGroup top = null;
        while (p != null)
        {
            VerticalLayoutGroup vlg = p.GetComponent<VerticalLayoutGroup>();
            if (vlg != null)
            {
                LayoutRebuilder.MarkLayoutForRebuild(vlg.GetComponent<RectTransform>());
                top = vlg;
            }
            p = p.parent;
        }
        if (top != null)
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(top.GetComponent<RectTransform>());
        }
        Canvas.ForceUpdateCanvases();
    }
}
