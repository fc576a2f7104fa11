/*
 * Builds form screens from prefabs: each create method instantiates an element prefab from the
 * Resources folder ui/elements/<skin>/, parents it under the target RectTransform, fills in labels
 * or defaults, records it in elements and returns it. setLayout turns that parent into a vertical
 * stack whose height follows its content, so the order of create calls is the on-screen order
 * unless a sibling index is given. The elements list is the shared state that Remove, Cleanup,
 * Clear and Destroy use to tear the created objects down, and Destroy removes only those layout
 * components this factory itself added.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Drarelin;
using UnityEngine.UI;

/// <summary>
/// A plain class rather than a component, so the objects it creates stay in the scene until Remove,
/// Clear or Destroy runs or the parent itself is destroyed.
/// </summary>
public class UIFormFactory
{
    public UIFormBase form;
    public RectTransform parent;

    /// <summary>
    /// Layout components found on the parent at construction or added by setLayout; the added flags
    /// record which ones this factory created, so Destroy leaves pre-existing ones in place.
    /// </summary>
    VerticalLayoutGroup vl;
    ContentSizeFitter csf;
    bool addedLayout, addedFitter;
    /// <summary>
    /// Every element created here, including each single toggle row of a toggle set as well as the
    /// set's holder; all teardown methods walk this list.
    /// </summary>
    public List<UIElementBase> elements;
    /// <summary>
    /// Set by createBody and destroyed by Destroy; it is never added to elements.
    /// </summary>
    public UIScreenBody body;

    /// <summary>
    /// Base unit for sizes: forced element height, half of it as top and bottom padding, toggle
    /// rows at half height, separators and image padding as multiples. It is read at creation time,
    /// so change it before creating elements.
    /// </summary>
    public float singleElementHeight = 130f;
    /// <summary>
    /// Subfolder under ui/elements/ that every prefab lookup reads, so changing it swaps the whole
    /// element set; it is read on each call, not cached.
    /// </summary>
    public string skin = "default";

    /// <summary>
    /// Uses the form's own RectTransform as parent and reuses any VerticalLayoutGroup or
    /// ContentSizeFitter already on it; setLayout adds missing ones to the form's GameObject.
    /// </summary>
    public UIFormFactory(UIFormBase parentForm)
    {
        form = parentForm;
		parent = parentForm.GetComponent<RectTransform>();
        vl = parent.GetComponent<VerticalLayoutGroup>();
		csf = parent.GetComponent<ContentSizeFitter>();
        elements = new List<UIElementBase>();
    }

    /// <summary>
    /// There is no form here, so setLayout adds vl and csf to parentRect's GameObject when it has
    /// none yet.
    /// </summary>
    public UIFormFactory(RectTransform parentRect)
    {
        form = null;
		parent = parentRect;
        vl = parent.GetComponent<VerticalLayoutGroup>();
        csf = parent.GetComponent<ContentSizeFitter>();
        elements = new List<UIElementBase>();
    }

    /// <summary>
    /// Null until setLayout runs when the parent had no VerticalLayoutGroup of its own.
    /// </summary>
    public VerticalLayoutGroup layout { get { return vl; } }

    /// <summary>
    /// Components are added only when missing, but all settings are reapplied on every call. The
    /// group drives child widths while child heights stay at the sizeDelta the create methods set,
    /// and the fitter grows the parent to its preferred height. With the default
    /// singleElementHeight of 130, top and bottom padding are each 65.
    /// </summary>
    public VerticalLayoutGroup setLayout(float layoutSpacing = 30)
    {

        if (vl == null)
        {
            if (form != null)
            {
                vl = form.gameObject.AddComponent<VerticalLayoutGroup>();
            }
            else
            {
                vl = parent.gameObject.AddComponent<VerticalLayoutGroup>();
            }
            addedLayout = true;
        }
        vl.spacing = layoutSpacing;
        vl.childAlignment = TextAnchor.UpperCenter;
        vl.childControlWidth = true;
        vl.childControlHeight = false;
        vl.childForceExpandHeight = false;
        vl.padding.top = Mathf.RoundToInt(singleElementHeight / 2f);
        vl.padding.bottom = Mathf.RoundToInt(singleElementHeight / 2f);

        if (csf == null)
        {
            if (form != null)
            {
                csf = form.gameObject.AddComponent<ContentSizeFitter>();
            }
            else
            {
                csf = parent.gameObject.AddComponent<ContentSizeFitter>();
            }
            addedFitter = true;
        }
        csf.horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
        csf.verticalFit = ContentSizeFitter.FitMode.PreferredSize;

        return vl;
    }

    /// <summary>
    /// Loads every T under ui/screen_bodies/ and uses the first; an empty result throws on the
    /// index. The copy is parented without keeping world position and stored in body, replacing any
    /// earlier reference, so Destroy removes only the latest body.
    /// </summary>
    public T createBody<T>() where T : UIScreenBody
    {
        T[] bodies = Resources.LoadAll<T>("ui/screen_bodies/");
		Debug.Log(bodies.Length);
        T prefab = bodies[0];
        GameObject g = UnityEngine.Object.Instantiate(prefab.gameObject);
        T comp = g.GetComponent<T>();
        comp.rect.SetParent(parent, false);
        body = comp;

        return comp;

    }

    /// <summary>
    /// Loads the dropdown at its prefab height, stores options, empties the dropdown's current
    /// entries and refills them only when options is not null, so a null list yields an empty
    /// dropdown.
    /// </summary>
    public UIElementDropDown createDropDown(List<string> options = null)
    {
        GameObject obj = LoadPrefab("dropdown", false);
        UIElementDropDown comp = obj.GetComponentInChildren<UIElementDropDown>(true);
        comp.options = options;
        comp.tmpdropdown.ClearOptions();
        if (options != null)
        {
            comp.SetOptions(options);
        }
        elements.Add(comp);
        return comp;

    }

    /// <summary>
    /// Labels are removed only when both are null or empty; if just one is given, the other label's
    /// text is set to null. defaultValue is a normalized position, so 0.5 puts the handle halfway
    /// between the slider's own min and max.
    /// </summary>
    public UIElementSlider createSlider(float defaultValue = 0, string labelMin = null, string labelMax = null)
    {
        GameObject obj = LoadPrefab("slider", false);
        UIElementSlider comp = obj.GetComponentInChildren<UIElementSlider>(true);
        if (string.IsNullOrEmpty(labelMin) && string.IsNullOrEmpty(labelMax))
        {
            comp.removeLabels();
        }
        else
        {
            comp.labelMin.text = labelMin;
            comp.labelMax.text = labelMax;
        }
        comp.slider.normalizedValue = defaultValue;

        elements.Add(comp);
        return comp;
    }

    /// <summary>
    /// min and max are clamped into 0..1 before storage, so createProgress(0, -1, 2) stores 0 and
    /// 1; defaultValue goes to SetValue unclamped.
    /// </summary>
    public UIElementProgress createProgress(float defaultValue = 0f, float min = 0f, float max = 1f)
    {
        GameObject obj = LoadPrefab("progress", false);
        UIElementProgress comp = obj.GetComponentInChildren<UIElementProgress>(true);
        comp.minNormalizedValue = Mathf.Clamp01(min);
        comp.maxNormalizedValue = Mathf.Clamp01(max);
        comp.SetValue(defaultValue);
        elements.Add(comp);
        return comp;
    }

    /// <summary>
    /// Padding is a multiple of singleElementHeight: with 130 and paddingMultiplier 0.5 the padding
    /// is 65.
    /// </summary>
    public UIElementRawImage createRawImage(Texture texture, float width, float height, float paddingMultiplier = 1f)
    {
        GameObject obj = LoadPrefab("rawimage", true);
        UIElementRawImage comp = obj.GetComponentInChildren<UIElementRawImage>(true);
        comp.setTexture(texture);
        comp.setSize(width, height);
        comp.setPadding(singleElementHeight * paddingMultiplier);
        elements.Add(comp);
        return comp;
    }

    /// <summary>
    /// path is a Resources path to a Sprite; whatever Load returns is passed on together with
    /// padding singleElementHeight * paddingMultiplier.
    /// </summary>
    public UIElementImage createImage(string path, float paddingMultiplier = 1f)
    {
        GameObject obj = LoadPrefab("image", true);
        UIElementImage comp = obj.GetComponentInChildren<UIElementImage>(true);
        Sprite texture = Resources.Load<Sprite>(path);
        comp.setImage(texture, singleElementHeight * paddingMultiplier);
        elements.Add(comp);
        return comp;
    }

    public UIElementTitle createTitle(string value)
    {
        GameObject obj = LoadPrefab("title", true);
        UIElementTitle comp = obj.GetComponentInChildren<UIElementTitle>(true);
        comp.label.text = value;
        elements.Add(comp);
        return comp;
    }

    /// <summary>
    /// A bare spacer built without a prefab. A positive size multiplies singleElementHeight,
    /// anything else means one unit: separator() gives 130, separator(0.5f) gives 65 with the
    /// default unit. The anchors stretch it across the parent's width along the bottom edge, and
    /// only its height is set.
    /// </summary>
    public UIElementBase separator(float size = -1f)
    {
        size = size > 0 ? size * singleElementHeight : singleElementHeight;
        GameObject obj = new GameObject("seperator");
        obj.transform.SetParent(parent, false);
        RectTransform rt = obj.AddComponent<RectTransform>();
        rt.anchorMin = new Vector2(0f, 0f);
        rt.anchorMax = new Vector2(1f, 0f);
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, size);
        UIElementBase comp = obj.AddComponent<UIElementBase>();
        elements.Add(comp);
        return comp;
    }

    public UIElementBase separatorimage()
    {
        GameObject obj = LoadPrefab("seperatorimage", true);
        UIElementBase comp = obj.GetComponentInChildren<UIElementBase>(true);
        elements.Add(comp);
        return comp;
    }

    /// <summary>
    /// Reuses the seperatorimage prefab with its Image made fully transparent, so it takes height
    /// units of space without showing anything; the prefab needs an Image on the same object as its
    /// UIElementBase. The height forced by LoadPrefab is overwritten here.
    /// </summary>
    public UIElementBase blankseparator(float height)
    {
        GameObject obj = LoadPrefab("seperatorimage", true);
        UIElementBase comp = obj.GetComponentInChildren<UIElementBase>(true);
        comp.GetComponent<Image>().color = new Color32(255, 255, 255, 0); //transparent
        RectTransform comproot = comp.GetComponent<RectTransform>();
        comproot.sizeDelta = new Vector2(comproot.rect.width, height);
        elements.Add(comp);
        return comp;
    }


    /// <summary>
    /// Always builds an exclusive group, then disables each row whose available entry is false;
    /// available is read by the same index as labels, so it needs at least as many entries.
    /// </summary>
    public UIElementToggleMultiple createToggleMultiple(string[] ids, string[] labels, bool[] available, bool allowOff = true, int startSiblingIndex = -1)
    {
        UIElementToggleMultiple c = createToggleMultiple(ids, labels, true, allowOff, startSiblingIndex);
        for (int i = 0; i < c.singles.Length; i++)
        {
            UIElementSingleToggle single = c.singles[i];
            if (!available[i])
            {
                single.Disable();
            }
        }

        return c;
    }

    /// <summary>
    /// Builds a set of separate toggle rows instead of one prefab. The holder object ignores layout
    /// and the rows are parented straight to parent, so each stacks in the vertical layout as its
    /// own row, half of singleElementHeight tall. An error label prefab is loaded first as its own
    /// row. ids and labels pair by index and labels sets the count, so ids must be at least as
    /// long.
    /// </summary>
    public UIElementToggleMultiple createToggleMultiple(string[] ids, string[] labels, bool asGroup = false, bool allowOff = false, int startSiblingIndex = -1)
    {
        GameObject obj = new GameObject("multtogglegroup");
        LayoutElement le = obj.AddComponent<LayoutElement>();
        le.ignoreLayout = true;
        obj.transform.SetParent(parent);
        UIElementToggleMultiple comp = obj.AddComponent<UIElementToggleMultiple>();

        // With asGroup the holder gets a ToggleGroup, and allowOff decides whether the checked
        // toggle can be cleared.
        if (asGroup)
        {
            comp.group = obj.AddComponent<ToggleGroup>();
            comp.group.allowSwitchOff = allowOff;
        }

        GameObject errorobj = LoadPrefab("errorlabel", false);
        UIElementErrorLabel error = errorobj.GetComponentInChildren<UIElementErrorLabel>(true);
        comp.error = error;

        UIElementBase prefab = GetElementResource("singletoggle");
        comp.singles = new UIElementSingleToggle[labels.Length];
        for (int i = 0; i < comp.singles.Length; i++)
        {
            string id = ids[i];
            string label = labels[i];
            GameObject singleobj = UnityEngine.Object.Instantiate(prefab.gameObject);
            singleobj.name = id;
            singleobj.transform.SetParent(parent, false);
            RectTransform rt = singleobj.GetComponent<RectTransform>();
            rt.sizeDelta = new Vector2(rt.sizeDelta.x, singleElementHeight * 0.5f);
            UIElementSingleToggle single = singleobj.GetComponent<UIElementSingleToggle>();
            // A non-negative startSiblingIndex places the rows at consecutive positions from that
            // index, e.g. 3 puts three rows at 3, 4 and 5; -1 leaves them appended after the error
            // label.
            if (startSiblingIndex > -1)
            {
                single.SetSiblingIndex(startSiblingIndex + i);
            }
            single.name = id;
            if (asGroup)
            {
                single.toggle.group = comp.group;
                // In a group the first row starts checked and the others start off.
                single.toggle.isOn = (i == 0);
            }
            single.label.text = label;
            UIElementBase e = singleobj.GetComponent<UIElementBase>();
            comp.singles[i] = single;
            elements.Add(e);
        }

        // Rows first and the holder last all go into elements, so Clear and Destroy remove both.
        elements.Add(comp);
        return comp;
    }

    /// <summary>
    /// Same as the available overload of createToggleMultiple, but built on the checkbox row
    /// prefab.
    /// </summary>
    public UIElementToggleMultiple createToggleMultipleCheckbox(string[] ids, string[] labels, bool[] available, bool allowOff = true, int startSiblingIndex = -1)
    {
        UIElementToggleMultiple c = createToggleMultipleCheckbox(ids, labels, true, allowOff, startSiblingIndex);
        for (int i = 0; i < c.singles.Length; i++)
        {
            UIElementSingleToggle single = c.singles[i];
            if (!available[i])
            {
                single.Disable();
            }
        }

        return c;
    }

    /// <summary>
    /// Same construction as createToggleMultiple, using the singletogglecheckbox prefab and a
    /// differently named holder.
    /// </summary>
    public UIElementToggleMultiple createToggleMultipleCheckbox(string[] ids, string[] labels, bool asGroup = false, bool allowOff = false, int startSiblingIndex = -1)
    {
        GameObject obj = new GameObject("multtogglecheckboxgroup");
        LayoutElement le = obj.AddComponent<LayoutElement>();
        le.ignoreLayout = true;
        obj.transform.SetParent(parent);
        UIElementToggleMultiple comp = obj.AddComponent<UIElementToggleMultiple>();

        if (asGroup)
        {
            comp.group = obj.AddComponent<ToggleGroup>();
            comp.group.allowSwitchOff = allowOff;
        }
        GameObject errorobj = LoadPrefab("errorlabel", false);
        UIElementErrorLabel error = errorobj.GetComponentInChildren<UIElementErrorLabel>(true);
        comp.error = error;

        UIElementBase prefab = GetElementResource("singletogglecheckbox");
        comp.singles = new UIElementSingleToggle[labels.Length];
        for (int i = 0; i < comp.singles.Length; i++)
        {
            string id = ids[i];
            string label = labels[i];
            GameObject singleobj = UnityEngine.Object.Instantiate(prefab.gameObject);
            singleobj.name = id;
            singleobj.transform.SetParent(parent, false);
            RectTransform rt = singleobj.GetComponent<RectTransform>();

            rt.sizeDelta = new Vector2(rt.sizeDelta.x, singleElementHeight * 0.5f);

            UIElementSingleToggle single = singleobj.GetComponent<UIElementSingleToggle>();
            if (startSiblingIndex > -1)
            {
                single.SetSiblingIndex(startSiblingIndex + i);
            }
            single.name = id;
            if (asGroup)
            {
                single.toggle.group = comp.group;
                single.toggle.isOn = (i == 0);
            }
            single.label.text = label;
            UIElementBase e = singleobj.GetComponent<UIElementBase>();
            comp.singles[i] = single;
            elements.Add(e);
        }

        elements.Add(comp);
        return comp;
    }

    public UIElementLabel createLabel(string value)
    {
        GameObject obj = LoadPrefab("label", false);
        UIElementLabel comp = obj.GetComponentInChildren<UIElementLabel>(true);
        comp.label.text = value;
        elements.Add(comp);
        return comp;
    }

    /// <summary>
    /// iconName is looked up under ui/sprites/; a found sprite is assigned as a new copy, while a
    /// missing one only logs and leaves the prefab's icon as it was.
    /// </summary>
    public UIElementLabelIcon createLabelIcon(string value, string iconName)
    {
        GameObject obj = LoadPrefab("labelicon", false);
        UIElementLabelIcon comp = obj.GetComponentInChildren<UIElementLabelIcon>(true);
        comp.label.text = value;
        if (!string.IsNullOrEmpty(iconName))
        {
            Sprite sprite = Resources.Load<Sprite>("ui/sprites/" + iconName);
            if (sprite != null)
            {
                comp.icon.sprite = UnityEngine.Object.Instantiate(sprite);
            }
            else
            {
                Debug.Log("Couldn't find icon for " + iconName);
            }
        }
        elements.Add(comp);
        return comp;
    }

    /// <summary>
    /// defaultValue becomes placeholder hint text, not the field's value, and it is set only when
    /// the placeholder is a legacy Text component; any other placeholder keeps its prefab text.
    /// </summary>
    public UIElementLabeledInput createInput(string label, string defaultValue)
    {
        GameObject obj = LoadPrefab("labeledinput");
        UIElementLabeledInput comp = obj.GetComponentInChildren<UIElementLabeledInput>(true);
        if (comp.inputField.placeholder is Text)
            ((Text)comp.inputField.placeholder).text = defaultValue;
        comp.label.text = label;
        elements.Add(comp);
        return comp;
    }

    /// <summary>
    /// Same placeholder handling as the labeled input, without a label.
    /// </summary>
    public UIElementInput createInput(string defaultValue)
    {
        GameObject obj = LoadPrefab("input");
        UIElementInput comp = obj.GetComponentInChildren<UIElementInput>(true);
        if (comp.inputField.placeholder is Text)
            ((Text)comp.inputField.placeholder).text = defaultValue;
        elements.Add(comp);
        return comp;
    }
    public UIElementMultilineInput createTextField(string label, string defaultValue)
    {
        GameObject obj = LoadPrefab("multilineinput");
        UIElementMultilineInput comp = obj.GetComponentInChildren<UIElementMultilineInput>(true);
        if (comp.inputField.placeholder is Text)
            ((Text)comp.inputField.placeholder).text = defaultValue;
        comp.label.text = label;
        elements.Add(comp);
        return comp;
    }

    /// <summary>
    /// Starts with the error text empty and its outline switched off.
    /// </summary>
    public UIElementInputIcon createInputIcon(string defaultValue)
    {
        GameObject obj = LoadPrefab("input_icon");
        UIElementInputIcon comp = obj.GetComponentInChildren<UIElementInputIcon>(true);
        if (comp.inputField.placeholder is Text)
            ((Text)comp.inputField.placeholder).text = defaultValue;
        comp.errorField.text = string.Empty;
        comp.errorOutline.enabled = false;
        elements.Add(comp);
        return comp;
    }

    /// <summary>
    /// An empty or null label removes the label object. A default date goes through SetDate with
    /// both flags true; without one the field keeps its prefab state. placeholderText replaces the
    /// placeholder only when non-empty, and here the placeholder is cast to Text without a type
    /// check.
    /// </summary>
    public UIElementDate createInputDate(string label, DateTime? defaultValue, string placeholderText = null)
    {
        GameObject obj = LoadPrefab("input_date");
        UIElementDate comp = obj.GetComponentInChildren<UIElementDate>(true);

        if (string.IsNullOrEmpty(label))
            comp.removeLabel();
        else
            comp.label.text = label;

        comp.errorText.text = string.Empty;
        comp.errorOutline.enabled = false;
        if (defaultValue.HasValue)
            comp.SetDate(defaultValue.Value, true, true);
        if (!string.IsNullOrEmpty(placeholderText))
        {
            Text placeHolder = (Text)comp.dateText.placeholder;
            placeHolder.text = placeholderText;
        }

        elements.Add(comp);
        return comp;
    }

    /// <summary>
    /// Only an l1 equal to the empty string selects the monoembedinput prefab, which sets just
    /// label2; any other l1, including null, since String.Compare orders null before the empty
    /// string, selects embedinput and sets both labels. The two tests are complementary, so exactly
    /// one prefab is loaded.
    /// </summary>
    public UIElementEmbedInput createEmbedInput(string l1, string l2, string defaultValue)
    {
        UIElementEmbedInput comp = null;

        if ((string.Compare(l1, string.Empty)) != 0)
        {
            GameObject obj = LoadPrefab("embedinput", false);
            comp = obj.GetComponentInChildren<UIElementEmbedInput>(true);
            comp.label1.text = l1;
            comp.label2.text = l2;
        }
        if ((string.Compare(l1, string.Empty)) == 0)
        {
            GameObject obj = LoadPrefab("monoembedinput", false);
            comp = obj.GetComponentInChildren<UIElementEmbedInput>(true);
            comp.label2.text = l2;
        }

        if (comp.input.placeholder is Text)
            ((Text)comp.input.placeholder).text = defaultValue;

        elements.Add(comp);
        return comp;
    }

    public UIElementStarRating createStarRating()
    {
        GameObject obj = LoadPrefab("UIElementStarRating");
        UIElementStarRating comp = obj.GetComponentInChildren<UIElementStarRating>(true);
        elements.Add(comp);
        return comp;
    }

    public UIElementToggle createToggle(string text, bool defaultState = false)
    {
        GameObject obj = LoadPrefab("toggle");
        UIElementToggle comp = obj.GetComponentInChildren<UIElementToggle>(true);
        comp.label.text = text;
        comp.toggle.isOn = defaultState;
        elements.Add(comp);
        return comp;
    }

    /// <summary>
    /// A null t1id or t2id falls back to that toggle's label text as its id, while an empty string
    /// is kept as the id. An empty or null label removes the group label.
    /// </summary>
    public UIElementToggleGroup createToggleDuo(string label, string toggle1, string toggle2, string t1id = null, string t2id = null)
    {
        GameObject obj = LoadPrefab("toggle_group");
        UIElementToggleGroup comp = obj.GetComponentInChildren<UIElementToggleGroup>(true);
        if (!string.IsNullOrEmpty(label))
            comp.groupLabel.text = label;
        else
            comp.removeGroupLabel();
        comp.label1.text = toggle1;
        comp.label2.text = toggle2;
        comp.id1 = t1id == null ? toggle1 : t1id;
        comp.id2 = t2id == null ? toggle2 : t2id;
        elements.Add(comp);
        return comp;
    }

    public UIElementButton createButtonFB(string label)
    {
        GameObject obj = LoadPrefab("btn_fbconnect");
        UIElementButton comp = obj.GetComponentInChildren<UIElementButton>(true);
        comp.label.text = label;
        elements.Add(comp);
        return comp;
    }
    public UIElementShareButtons createShareButtons()
    {
        GameObject obj = LoadPrefab("ShareButtons");
        UIElementShareButtons comp = obj.GetComponentInChildren<UIElementShareButtons>(true);
        elements.Add(comp);
        return comp;
    }
    public UIElementButton createButton(string label)
    {
        GameObject obj = LoadPrefab("btn");
        UIElementButton comp = obj.GetComponentInChildren<UIElementButton>(true);
        comp.label.text = label;
        elements.Add(comp);
        return comp;
    }

    /// <summary>
    /// The prefab's background Image is switched off so only the text shows, and the text gets a
    /// fixed opaque color.
    /// </summary>
    public UIElementClickableText createClickableText(string label)
    {
        GameObject obj = LoadPrefab("clickableTextButton");
        UIElementClickableText comp = obj.GetComponentInChildren<UIElementClickableText>(true);
        comp.GetComponent<UnityEngine.UI.Image>().enabled = false;
        comp.label.text = label;
        comp.label.color = new Color32(17, 65, 93, 255);
        elements.Add(comp);
        return comp;

    }

    public UITimeLabeledDisplay createLabeledTimeDisplay(string label)
    {
        GameObject obj = LoadPrefab("labeledtimedisplay");
        UITimeLabeledDisplay ui = obj.GetComponentInChildren<UITimeLabeledDisplay>(true);
        ui.label.text = label;
        elements.Add(ui);
        return ui;
    }

    public UIElementWeekView createWeekView()
    {
		GameObject obj = LoadPrefab("week", false);
        UIElementWeekView comp = obj.GetComponentInChildren<UIElementWeekView>();
        elements.Add(comp);
        return comp;
    }

    /// <summary>
    /// Finds the prefab by component type instead of by name: every T under the skin folder is
    /// loaded, more than one only logs a warning, the first is used, and none throws on the index.
    /// A non-empty name renames both the root object and the found component's object, which differ
    /// when T sits on a child.
    /// </summary>
    public T createElement<T>(string name = null) where T : UIElementBase
    {
        T[] found = Resources.LoadAll<T>("ui/elements/" + skin + "/");
        if (found.Length > 1)
        {
            Debug.LogWarning("[UIFormFactory] found more than one " + typeof(T) + " in resources!");
        }
        T unit = found[0];
        GameObject obj = UnityEngine.Object.Instantiate(unit.gameObject);
        obj.transform.SetParent(parent, false);
        if (!string.IsNullOrEmpty(name))
            obj.name = name;
        T comp = obj.GetComponentInChildren<T>();
        if (!string.IsNullOrEmpty(name))
            comp.name = name;
        elements.Add(comp);
        return comp;
    }

    /// <summary>
    /// Resources.Load returns null when no UIElementBase lives at that path, so LoadPrefab then
    /// fails when it reads the prefab's gameObject.
    /// </summary>
    public UIElementBase GetElementResource(string name)
    {
        return Resources.Load<UIElementBase>("ui/elements/" + skin + "/" + name);
    }

    /// <summary>
    /// Shared loader for the named create methods: the copy is named after the prefab and parented
    /// without keeping world position. forceHeight, true by default, replaces the prefab height
    /// with singleElementHeight, e.g. 130; callers passing false keep the prefab's own height.
    /// </summary>
    public GameObject LoadPrefab(string name, bool forceHeight = true)
    {
        UIElementBase prefab = GetElementResource(name);
        GameObject obj = UnityEngine.Object.Instantiate(prefab.gameObject);
        obj.name = name;
        obj.transform.SetParent(parent, false);
        if (forceHeight)
        {
            RectTransform rt = obj.GetComponent<RectTransform>();
            rt.sizeDelta = new Vector2(rt.sizeDelta.x, singleElementHeight);
        }
        return obj;
    }

    /// <summary>
    /// Only the first entry equal to element is torn down, its own Destroy running before its
    /// GameObject is destroyed immediately; list removal waits until after the loop because the
    /// list cannot change while it is enumerated. Cleanup then drops other entries already marked
    /// destroyed, and runs even when element was not in the list.
    /// </summary>
    public void Remove(UIElementBase element)
    {
        List<UIElementBase> remove = new List<UIElementBase>();
        foreach (UIElementBase e in elements)
        {
            if (e == element)
            {
                remove.Add(e);
                e.Destroy();
                UnityEngine.Object.DestroyImmediate(e.gameObject);
                break;
            }
        }
        foreach (UIElementBase e in remove)
        {
            elements.Remove(e);
        }
        Cleanup();
    }

    /// <summary>
    /// Sweeps entries whose destroyed flag is set: a GameObject still alive by Unity's null check
    /// is destroyed deferred, and the entries leave the list after the loop.
    /// </summary>
    public void Cleanup()
    {
        List<UIElementBase> remove = new List<UIElementBase>();
        foreach (UIElementBase e in elements)
        {
            if (e.destroyed)
            {
                if (e.gameObject != null)
                    UnityEngine.Object.Destroy(e.gameObject);
                remove.Add(e);
            }
        }
        foreach (UIElementBase e in remove)
        {
            elements.Remove(e);
        }
    }

    /// <summary>
    /// Tears every element down immediately; unlike Destroy it keeps body and the layout components
    /// and unloads no assets.
    /// </summary>
    public void Clear()
    {
        foreach (UIElementBase e in elements)
        {
            e.Destroy();
            UnityEngine.Object.DestroyImmediate(e.gameObject);
        }
        elements.Clear();
    }

    /// <summary>
    /// Removes the layout group and fitter only when setLayout added them, destroys body and every
    /// element deferred rather than immediately, empties the list, and then asks Resources to
    /// unload assets that nothing references anymore.
    /// </summary>
    public void Destroy()
    {
        if (vl != null && addedLayout)
        {
            UnityEngine.Object.Destroy(vl);
        }
        if (csf != null && addedFitter)
        {
            UnityEngine.Object.Destroy(csf);
        }
        if (body != null)
        {
            UnityEngine.Object.Destroy(body.gameObject);
        }
        foreach (UIElementBase e in elements)
        {
            e.Destroy();
            UnityEngine.Object.Destroy(e.gameObject);
        }
        elements.Clear();
        Resources.UnloadUnusedAssets();
    }
}
