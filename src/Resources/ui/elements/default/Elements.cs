/*
 * Builds the default skin's form element views in code. Build passes control to one builder per
 * element, chosen by the last path segment. Each builder makes a Row, adds the UIElement
 * component, and assigns the child parts it binds, using anchor fractions inside the row. Builders
 * share helpers: Input for the three text inputs, Error for the red message and outline under an
 * input, Cell for the risk item's grid, and FriendItem for the hidden row template of the friends
 * headers. Rows default to H; a view of another height passes it to Row.
 */
using Drarelin;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The form element views of the default skin (UIFormFactory loads "ui/elements/default/" + name):
/// each root carries its UIElement component with the parts it binds. Rows are 130 high unless
/// the factory keeps the view's own height.
/// </summary>
[ResourceBuilder("ui/elements/default/title")]
[ResourceBuilder("ui/elements/default/label")]
[ResourceBuilder("ui/elements/default/labelicon")]
[ResourceBuilder("ui/elements/default/errorlabel")]
[ResourceBuilder("ui/elements/default/seperatorimage")]
[ResourceBuilder("ui/elements/default/input")]
[ResourceBuilder("ui/elements/default/labeledinput")]
[ResourceBuilder("ui/elements/default/multilineinput")]
[ResourceBuilder("ui/elements/default/input_icon")]
[ResourceBuilder("ui/elements/default/input_date")]
[ResourceBuilder("ui/elements/default/embedinput")]
[ResourceBuilder("ui/elements/default/monoembedinput")]
[ResourceBuilder("ui/elements/default/toggle")]
[ResourceBuilder("ui/elements/default/toggle_group")]
[ResourceBuilder("ui/elements/default/singletoggle")]
[ResourceBuilder("ui/elements/default/singletogglecheckbox")]
[ResourceBuilder("ui/elements/default/btn")]
[ResourceBuilder("ui/elements/default/btn_fbconnect")]
[ResourceBuilder("ui/elements/default/clickableTextButton")]
[ResourceBuilder("ui/elements/default/labeledtimedisplay")]
[ResourceBuilder("ui/elements/default/progress")]
[ResourceBuilder("ui/elements/default/slider")]
[ResourceBuilder("ui/elements/default/dropdown")]
[ResourceBuilder("ui/elements/default/rawimage")]
[ResourceBuilder("ui/elements/default/image")]
[ResourceBuilder("ui/elements/default/week")]
[ResourceBuilder("ui/elements/default/UIElementStarRating")]
[ResourceBuilder("ui/elements/default/ShareButtons")]
[ResourceBuilder("ui/elements/default/risquemenuitem")]
[ResourceBuilder("ui/elements/default/friendstitlefriends")]
[ResourceBuilder("ui/elements/default/friendstitleinvitations")]
public static class ElementViewsBuilder {
    // This is the default row height. Multiline inputs and risk items take 2H = 260, and single
    // toggles take H/2 = 65.
    const float H = 130f;

    // Only the text after the last '/' picks the view, and case matters ("UIElementStarRating",
    // "clickableTextButton"). An unknown name returns null.
    public static GameObject Build(string path) {
        string name = path.Substring(path.LastIndexOf('/') + 1);
        switch (name) {
            case "title": return Title(name);
            case "label": return Label(name);
            case "labelicon": return LabelIcon(name);
            case "errorlabel": return ErrorLabel(name);
            case "seperatorimage": return SeparatorImage(name);
            case "input": return Input<UIElementInput>(name, false, false);
            case "labeledinput": return Input<UIElementLabeledInput>(name, true, false);
            case "multilineinput": return Input<UIElementMultilineInput>(name, true, true);
            case "input_icon": return InputIcon(name);
            case "input_date": return InputDate(name);
            case "embedinput": return Embed(name, true);
            case "monoembedinput": return Embed(name, false);
            case "toggle": return Toggle(name);
            case "toggle_group": return ToggleGroup(name);
            case "singletoggle": return SingleToggle(name, false);
            case "singletogglecheckbox": return SingleToggle(name, true);
            case "btn": return Btn(name, false);
            case "btn_fbconnect": return Btn(name, true);
            case "clickableTextButton": return ClickableText(name);
            case "labeledtimedisplay": return TimeDisplay(name);
            case "progress": return Progress(name);
            case "slider": return Slider(name);
            case "dropdown": return Dropdown(name);
            case "rawimage": return RawImage(name);
            case "image": return ImageRow(name);
            case "week": return Week(name);
            case "UIElementStarRating": return Stars(name);
            case "ShareButtons": return Share(name);
            case "risquemenuitem": return RiskItem(name);
            case "friendstitlefriends": return FriendsTitle(name);
            case "friendstitleinvitations": return InvitationsTitle(name);
        }
        return null;
    }

    static GameObject Title(string name) {
        // The title is a single centred 56-point label filling the row.
        GameObject go = UIBuild.Row(name, H);
        UIElementTitle e = go.AddComponent<UIElementTitle>();
        e.label = UIBuild.Text("Label", go.transform, string.Empty, 56, TextAnchor.MiddleCenter);
        UIBuild.Stretch(e.label.gameObject);
        return go;
    }

    static GameObject Label(string name) {
        // Label rows are 90 high, with one left-aligned label over the whole row.
        GameObject go = UIBuild.Row(name, 90f);
        UIElementLabel e = go.AddComponent<UIElementLabel>();
        e.label = UIBuild.Text("Label", go.transform, string.Empty, 40, TextAnchor.MiddleLeft);
        UIBuild.Stretch(e.label.gameObject);
        return go;
    }

    static GameObject LabelIcon(string name) {
        // The icon takes the left 12% and the label starts at 15%.
        GameObject go = UIBuild.Row(name, 90f);
        UIElementLabelIcon e = go.AddComponent<UIElementLabelIcon>();
        e.icon = UIBuild.Image("Icon", go.transform, Color.white, "labelicon");
        UIBuild.Place(e.icon.gameObject, 0f, 0f, 0.12f, 1f);
        e.label = UIBuild.Text("Label", go.transform, string.Empty, 40, TextAnchor.MiddleLeft);
        UIBuild.Place(e.label.gameObject, 0.15f, 0f, 1f, 1f);
        return go;
    }

    static GameObject ErrorLabel(string name) {
        // The error row is 50 high, with red text over all of it.
        GameObject go = UIBuild.Row(name, 50f);
        UIElementErrorLabel e = go.AddComponent<UIElementErrorLabel>();
        e.label = UIBuild.Text("Error", go.transform, string.Empty, 32, TextAnchor.MiddleLeft, Color.red);
        UIBuild.Stretch(e.label.gameObject);
        return go;
    }

    static GameObject SeparatorImage(string name) {
        // This is a 20-high strip in Light that carries only the base UIElement component, with
        // nothing bound.
        GameObject go = UIBuild.Row(name, 20f);
        Image img = go.AddComponent<Image>();
        img.color = UIBuild.Light;
        go.AddComponent<UIElementBase>();
        return go;
    }

    // Adds the error parts under an input. A red Text fills the bottom quarter of the row. A red
    // Outline is added on the given graphic and starts disabled, so no error frame shows until the
    // element enables it.
    static Text Error(GameObject go, out Outline outline, Graphic around) {
        outline = around.gameObject.AddComponent<Outline>();
        outline.effectColor = Color.red;
        outline.enabled = false;
        Text t = UIBuild.Text("Error", go.transform, string.Empty, 28, TextAnchor.UpperLeft, Color.red);
        UIBuild.Place(t.gameObject, 0f, 0f, 1f, 0.25f);
        return t;
    }

    static GameObject Input<T>(string name, bool withLabel, bool multiline) where T : UIElementInput {
        // This builder serves input, labeledinput and multilineinput. T picks the component and
        // must derive from UIElementInput, which declares label, inputField, errorField and
        // errorOutline. With a label on one line, the label spans 0–40% and the field 42–100%,
        // both over the top 75%; without a label the field takes the full width. Multiline rows
        // are 260 high, with the label in the top quarter and the field in the middle half.
        GameObject go = UIBuild.Row(name, multiline ? 2f * H : H);
        T e = go.AddComponent<T>();
        if (withLabel) {
            e.label = UIBuild.Text("Label", go.transform, string.Empty, 38, TextAnchor.MiddleLeft);
            if (multiline) UIBuild.Place(e.label.gameObject, 0f, 0.75f, 1f, 1f);
            else UIBuild.Place(e.label.gameObject, 0f, 0.25f, 0.4f, 1f);
        }
        e.inputField = UIBuild.Input("InputField", go.transform);
        if (multiline) {
            // MultiLineNewline makes Enter insert a new line instead of ending the edit.
            e.inputField.lineType = InputField.LineType.MultiLineNewline;
            UIBuild.Place(e.inputField.gameObject, 0f, 0.25f, 1f, 0.75f);
        } else {
            UIBuild.Place(e.inputField.gameObject, withLabel ? 0.42f : 0f, 0.25f, 1f, 1f);
        }
        Outline o;
        // The outline goes on the input's background image, its targetGraphic, so it frames the
        // whole field.
        e.errorField = Error(go, out o, e.inputField.targetGraphic);
        e.errorOutline = o;
        return go;
    }

    static GameObject InputIcon(string name) {
        // Uses the same layout as an unlabelled input, except that an icon takes the left 12% and
        // the field starts at 14%.
        GameObject go = UIBuild.Row(name, H);
        UIElementInputIcon e = go.AddComponent<UIElementInputIcon>();
        e.icon = UIBuild.Image("Icon", go.transform, Color.white, "input_icon");
        UIBuild.Place(e.icon.gameObject, 0f, 0.25f, 0.12f, 1f);
        e.inputField = UIBuild.Input("InputField", go.transform);
        UIBuild.Place(e.inputField.gameObject, 0.14f, 0.25f, 1f, 1f);
        Outline o;
        e.errorField = Error(go, out o, e.inputField.targetGraphic);
        e.errorOutline = o;
        return go;
    }

    static GameObject InputDate(string name) {
        GameObject go = UIBuild.Row(name, H);
        UIElementDate e = go.AddComponent<UIElementDate>();
        e.label = UIBuild.Text("Label", go.transform, string.Empty, 38, TextAnchor.MiddleLeft);
        UIBuild.Place(e.label.gameObject, 0f, 0.25f, 0.4f, 1f);
        // The date is typed into an input whose hint reads "dd/mm/yyyy", and the calendar button
        // takes 87–100% of the width. Here the error text binds to errorText, and Error writes the
        // outline straight into errorOutline.
        e.dateText = UIBuild.Input("DateField", go.transform, "dd/mm/yyyy");
        UIBuild.Place(e.dateText.gameObject, 0.42f, 0.25f, 0.85f, 1f);
        e.calendarButton = UIBuild.Button("CalendarButton", go.transform);
        UIBuild.Place(e.calendarButton.gameObject, 0.87f, 0.25f, 1f, 1f);
        e.errorText = Error(go, out e.errorOutline, e.dateText.targetGraphic);
        return go;
    }

    static GameObject Embed(string name, bool twoLabels) {
        // The embed row is 100 high. With two labels, label1 takes 0–38%, the number input 40–58%
        // and label2 60–100%. With one label, the input takes 0–25%, label2 27–100%, and label1
        // stays unassigned. The input accepts decimal numbers only, and the error text in the
        // bottom 20% has no outline.
        GameObject go = UIBuild.Row(name, 100f);
        UIElementEmbedInput e = go.AddComponent<UIElementEmbedInput>();
        if (twoLabels) {
            e.label1 = UIBuild.Text("Label1", go.transform, string.Empty, 38, TextAnchor.MiddleRight);
            UIBuild.Place(e.label1.gameObject, 0f, 0.2f, 0.38f, 1f);
        }
        e.input = UIBuild.Input("InputField", go.transform);
        e.input.contentType = InputField.ContentType.DecimalNumber;
        UIBuild.Place(e.input.gameObject, twoLabels ? 0.4f : 0f, 0.2f, twoLabels ? 0.58f : 0.25f, 1f);
        e.label2 = UIBuild.Text("Label2", go.transform, string.Empty, 38, TextAnchor.MiddleLeft);
        UIBuild.Place(e.label2.gameObject, twoLabels ? 0.6f : 0.27f, 0.2f, 1f, 1f);
        e.errorField = UIBuild.Text("Error", go.transform, string.Empty, 26, TextAnchor.UpperLeft, Color.red);
        UIBuild.Place(e.errorField.gameObject, 0f, 0f, 1f, 0.2f);
        return go;
    }

    static GameObject Toggle(string name) {
        // The checkbox takes the left 10%, the label starts at 12%, and the error sits in the
        // bottom quarter.
        GameObject go = UIBuild.Row(name, H);
        UIElementToggle e = go.AddComponent<UIElementToggle>();
        e.toggle = UIBuild.Toggle("Toggle", go.transform);
        UIBuild.Place(e.toggle.gameObject, 0f, 0.3f, 0.1f, 0.9f);
        e.label = UIBuild.Text("Label", go.transform, string.Empty, 38, TextAnchor.MiddleLeft);
        UIBuild.Place(e.label.gameObject, 0.12f, 0.25f, 1f, 1f);
        e.errorField = UIBuild.Text("Error", go.transform, string.Empty, 26, TextAnchor.UpperLeft, Color.red);
        UIBuild.Place(e.errorField.gameObject, 0f, 0f, 1f, 0.25f);
        return go;
    }

    static GameObject ToggleGroup(string name) {
        GameObject go = UIBuild.Row(name, H);
        // The ToggleGroup sits on the row root, and allowSwitchOff lets both options be off at
        // once. The group label takes the left 40%, followed by two checkbox–label pairs starting
        // at 42% and 72%.
        UIElementToggleGroup e = go.AddComponent<UIElementToggleGroup>();
        e.group = go.AddComponent<ToggleGroup>();
        e.group.allowSwitchOff = true;
        e.groupLabel = UIBuild.Text("GroupLabel", go.transform, string.Empty, 38, TextAnchor.MiddleLeft);
        UIBuild.Place(e.groupLabel.gameObject, 0f, 0.25f, 0.4f, 1f);
        e.toggle1 = UIBuild.Toggle("Toggle1", go.transform);
        UIBuild.Place(e.toggle1.gameObject, 0.42f, 0.4f, 0.48f, 0.85f);
        e.label1 = UIBuild.Text("Label1", go.transform, string.Empty, 36, TextAnchor.MiddleLeft);
        UIBuild.Place(e.label1.gameObject, 0.5f, 0.25f, 0.7f, 1f);
        e.toggle2 = UIBuild.Toggle("Toggle2", go.transform);
        UIBuild.Place(e.toggle2.gameObject, 0.72f, 0.4f, 0.78f, 0.85f);
        e.label2 = UIBuild.Text("Label2", go.transform, string.Empty, 36, TextAnchor.MiddleLeft);
        UIBuild.Place(e.label2.gameObject, 0.8f, 0.25f, 1f, 1f);
        e.errorField = UIBuild.Text("Error", go.transform, string.Empty, 26, TextAnchor.UpperLeft, Color.red);
        UIBuild.Place(e.errorField.gameObject, 0f, 0f, 1f, 0.25f);
        return go;
    }

    static GameObject SingleToggle(string name, bool checkbox) {
        // The row is half height. The checkbox variant only widens the box from 6% to 8% of the
        // row.
        GameObject go = UIBuild.Row(name, H / 2f);
        UIElementSingleToggle e = go.AddComponent<UIElementSingleToggle>();
        e.toggle = UIBuild.Toggle("Toggle", go.transform);
        UIBuild.Place(e.toggle.gameObject, 0f, 0.1f, checkbox ? 0.08f : 0.06f, 0.9f);
        e.label = UIBuild.Text("Label", go.transform, string.Empty, 36, TextAnchor.MiddleLeft);
        UIBuild.Place(e.label.gameObject, 0.1f, 0f, 1f, 1f);
        return go;
    }

    static GameObject Btn(string name, bool facebook) {
        // The button covers 10–90% in both directions, with the icon at its left edge. The label
        // is stretched over the whole button, so it is centred regardless of the icon. The second
        // argument only changes which sprite name the icon gets.
        GameObject go = UIBuild.Row(name, H);
        UIElementButton e = go.AddComponent<UIElementButton>();
        e.button = UIBuild.Button("Button", go.transform);
        UIBuild.Place(e.button.gameObject, 0.1f, 0.1f, 0.9f, 0.9f);
        e.icon = UIBuild.Image("Icon", e.button.transform, Color.white, facebook ? "fb_icon" : "btn_icon");
        UIBuild.Place(e.icon.gameObject, 0.02f, 0.1f, 0.12f, 0.9f);
        e.label = UIBuild.Text("Text", e.button.transform, string.Empty, 44, TextAnchor.MiddleCenter);
        UIBuild.Stretch(e.label.gameObject);
        return go;
    }

    static GameObject ClickableText(string name) {
        // The whole row is the button, with its own Image as the target graphic. The label is a
        // TextMeshPro text filling the row.
        GameObject go = UIBuild.Row(name, H);
        Image bg = go.AddComponent<Image>();
        bg.color = Color.white;
        UIElementClickableText e = go.AddComponent<UIElementClickableText>();
        e.button = go.AddComponent<Button>();
        e.button.targetGraphic = bg;
        e.label = UIBuild.Mesh("Text", go.transform, string.Empty, 40f);
        UIBuild.Stretch(e.label.gameObject);
        return go;
    }

    static GameObject TimeDisplay(string name) {
        // The label takes the left half. The time shows as the text of a button on the right,
        // starting at "00 : 00".
        GameObject go = UIBuild.Row(name, H);
        UITimeLabeledDisplay e = go.AddComponent<UITimeLabeledDisplay>();
        e.label = UIBuild.Text("Label", go.transform, string.Empty, 38, TextAnchor.MiddleLeft);
        UIBuild.Place(e.label.gameObject, 0f, 0f, 0.5f, 1f);
        e.button = UIBuild.Button("TimeButton", go.transform);
        UIBuild.Place(e.button.gameObject, 0.52f, 0.1f, 1f, 0.9f);
        e.timeText = UIBuild.Text("Time", e.button.transform, "00 : 00", 44, TextAnchor.MiddleCenter);
        UIBuild.Stretch(e.timeText.gameObject);
        return go;
    }

    static GameObject Progress(string name) {
        // The row is 80 high, with a read-only bar over 80% of the width and the value
        // right-aligned beside it.
        GameObject go = UIBuild.Row(name, 80f);
        UIElementProgress e = go.AddComponent<UIElementProgress>();
        e.bar = UIBuild.Slider("Bar", go.transform);
        e.bar.interactable = false;
        UIBuild.Place(e.bar.gameObject, 0f, 0.2f, 0.8f, 0.8f);
        e.valueText = UIBuild.Text("Value", go.transform, string.Empty, 36, TextAnchor.MiddleRight);
        UIBuild.Place(e.valueText.gameObject, 0.82f, 0f, 1f, 1f);
        return go;
    }

    static GameObject Slider(string name) {
        // The row is 120 high. Unlike progress, this slider stays interactable. It fills the top
        // half, with the min and max labels under its two ends.
        GameObject go = UIBuild.Row(name, 120f);
        UIElementSlider e = go.AddComponent<UIElementSlider>();
        e.slider = UIBuild.Slider("Slider", go.transform);
        UIBuild.Place(e.slider.gameObject, 0f, 0.5f, 1f, 1f);
        e.labelMin = UIBuild.Text("LabelMin", go.transform, string.Empty, 32, TextAnchor.MiddleLeft);
        UIBuild.Place(e.labelMin.gameObject, 0f, 0f, 0.5f, 0.45f);
        e.labelMax = UIBuild.Text("LabelMax", go.transform, string.Empty, 32, TextAnchor.MiddleRight);
        UIBuild.Place(e.labelMax.gameObject, 0.5f, 0f, 1f, 0.45f);
        return go;
    }

    static GameObject Dropdown(string name) {
        // The dropdown fills 10–90% of the row's height, and its caption is the one
        // UIBuild.Dropdown made.
        GameObject go = UIBuild.Row(name, 110f);
        UIElementDropDown e = go.AddComponent<UIElementDropDown>();
        e.tmpdropdown = UIBuild.Dropdown("Dropdown", go.transform);
        UIBuild.Place(e.tmpdropdown.gameObject, 0f, 0.1f, 1f, 0.9f);
        return go;
    }

    static GameObject RawImage(string name) {
        GameObject go = UIBuild.Row(name, H);
        UIElementRawImage e = go.AddComponent<UIElementRawImage>();
        GameObject img = UIBuild.Node("RawImage", go.transform);
        RectTransform r = UIBuild.Rect(img);
        // The raw image is anchored at the row's centre with no size set here, so it does not
        // stretch with the row.
        r.anchorMin = r.anchorMax = new Vector2(0.5f, 0.5f);
        e.rawImage = img.AddComponent<RawImage>();
        return go;
    }

    static GameObject ImageRow(string name) {
        GameObject go = UIBuild.Row(name, H);
        UIElementImage e = go.AddComponent<UIElementImage>();
        e.image = UIBuild.Image("Image", go.transform, Color.white);
        // preserveAspect keeps the sprite's proportions inside the rect, which is centred like the
        // raw image.
        e.image.preserveAspect = true;
        RectTransform r = e.image.rectTransform;
        r.anchorMin = r.anchorMax = new Vector2(0.5f, 0.5f);
        return go;
    }

    static GameObject Week(string name) {
        GameObject go = UIBuild.Row(name, 120f);
        UIElementWeekView e = go.AddComponent<UIElementWeekView>();
        // The row holds seven equal columns, day i spanning i/7 to (i+1)/7. Each column has a
        // disabled Light "Today" mark under a centred number. The loop writes into todayMarks and
        // days without creating them, so UIElementWeekView must provide arrays of at least seven
        // entries.
        for (int i = 0; i < 7; i++) {
            GameObject day = UIBuild.Node("Day" + (i + 1), go.transform);
            UIBuild.Place(day, i / 7f, 0f, (i + 1) / 7f, 1f);
            e.todayMarks[i] = UIBuild.Image("Today", day.transform, UIBuild.Light);
            UIBuild.Stretch(e.todayMarks[i].gameObject);
            e.todayMarks[i].enabled = false;
            e.days[i] = UIBuild.Text("Number", day.transform, string.Empty, 36, TextAnchor.MiddleCenter);
            UIBuild.Stretch(e.days[i].gameObject);
        }
        return go;
    }

    static GameObject Stars(string name) {
        GameObject go = UIBuild.Row(name, H);
        UIElementStarRating e = go.AddComponent<UIElementStarRating>();
        e.stars = new Button[5];
        // The five stars are buttons 14% wide with a 16% step, starting at 10%: star i spans 0.1 +
        // 0.16i to 0.24 + 0.16i. The fifth star (i = 4) therefore spans 0.74–0.88.
        for (int i = 0; i < 5; i++) {
            e.stars[i] = UIBuild.Button("Star" + (i + 1), go.transform);
            UIBuild.Place(e.stars[i].gameObject, 0.1f + i * 0.16f, 0.1f, 0.24f + i * 0.16f, 0.9f);
        }
        return go;
    }

    static GameObject Share(string name) {
        GameObject go = UIBuild.Row(name, H);
        UIElementShareButtons e = go.AddComponent<UIElementShareButtons>();
        // The two labelled share buttons split the row at its middle, with a 4% gap between them.
        e.facebook = UIBuild.Button("ShareFacebook", go.transform, "Facebook", 36);
        UIBuild.Place(e.facebook.gameObject, 0.05f, 0.1f, 0.48f, 0.9f);
        e.twitter = UIBuild.Button("ShareTwitter", go.transform, "Twitter", 36);
        UIBuild.Place(e.twitter.gameObject, 0.52f, 0.1f, 0.95f, 0.9f);
        return go;
    }

    static GameObject RiskItem(string name) {
        GameObject go = UIBuild.Row(name, 2f * H);
        // The root is 2H high, and its VerticalLayoutGroup stacks the header (H) above the "More"
        // panel (3H). With childControlHeight false, the group keeps those heights instead of
        // setting them itself.
        go.AddComponent<VerticalLayoutGroup>().childControlHeight = false;
        UIRisqueMenuItem e = go.AddComponent<UIRisqueMenuItem>();
        GameObject head = UIBuild.Node("Header", go.transform);
        UIBuild.Rect(head).sizeDelta = new Vector2(0f, H);
        e.icon = UIBuild.Image("Icon", head.transform, Color.white, "risk_icon");
        UIBuild.Place(e.icon.gameObject, 0f, 0.1f, 0.1f, 0.9f);
        e.label = UIBuild.Text("Label", head.transform, string.Empty, 40, TextAnchor.MiddleLeft);
        UIBuild.Place(e.label.gameObject, 0.12f, 0f, 0.88f, 1f);
        // Both arrows occupy the same box at the right end of the header.
        e.right = UIBuild.Image("ArrowRight", head.transform, UIBuild.Dark, "arrow_right");
        UIBuild.Place(e.right.gameObject, 0.9f, 0.3f, 0.96f, 0.7f);
        e.down = UIBuild.Image("ArrowDown", head.transform, UIBuild.Dark, "arrow_down");
        UIBuild.Place(e.down.gameObject, 0.9f, 0.3f, 0.96f, 0.7f);

        GameObject more = UIBuild.Node("More", go.transform);
        e.more = UIBuild.Rect(more);
        e.more.sizeDelta = new Vector2(0f, 3f * H);
        // The panel is a grid. Three rows of label and value cells sit at 80–100%, 60–80% and
        // 40–60% of its height, each split at half width. Below them come the notes at 20–40%, and
        // Edit and Delete side by side in the bottom 18%.
        e.startDateLabel = Cell("StartDateLabel", more, 0f, 0.8f, 0.5f, 1f);
        e.startDateText = Cell("StartDate", more, 0.5f, 0.8f, 1f, 1f);
        e.startTimeLabel = Cell("StartTimeLabel", more, 0f, 0.6f, 0.5f, 0.8f);
        e.startTimeText = Cell("StartTime", more, 0.5f, 0.6f, 1f, 0.8f);
        e.endTimeLabel = Cell("EndTimeLabel", more, 0f, 0.4f, 0.5f, 0.6f);
        e.endTimeText = Cell("EndTime", more, 0.5f, 0.4f, 1f, 0.6f);
        e.notes = UIBuild.Mesh("Notes", more.transform, string.Empty, 34f);
        UIBuild.Place(e.notes.gameObject, 0f, 0.2f, 1f, 0.4f);
        // The label is empty but not null, so each button still gets its "Text" child.
        e.edit = UIBuild.Button("Edit", more.transform, string.Empty, 36);
        UIBuild.Place(e.edit.gameObject, 0.05f, 0f, 0.45f, 0.18f);
        e.delete = UIBuild.Button("Delete", more.transform, string.Empty, 36);
        UIBuild.Place(e.delete.gameObject, 0.55f, 0f, 0.95f, 0.18f);
        return go;
    }

    static Text Cell(string name, GameObject parent, float x0, float y0, float x1, float y1) {
        // Makes one left-aligned 34-point text over the given anchor box of parent.
        Text t = UIBuild.Text(name, parent.transform, string.Empty, 34, TextAnchor.MiddleLeft);
        UIBuild.Place(t.gameObject, x0, y0, x1, y1);
        return t;
    }

    static GameObject FriendsTitle(string name) {
        GameObject go = UIBuild.Row(name, H);
        UIFriendsTitleFriends e = go.AddComponent<UIFriendsTitleFriends>();
        // The title takes the left 60% and the add button 62–100%, with a TextMeshPro caption
        // stretched over the button. The hidden friend row template follows.
        e.friendsTitle = UIBuild.Mesh("FriendsTitle", go.transform, string.Empty, 48f);
        UIBuild.Place(e.friendsTitle.gameObject, 0f, 0f, 0.6f, 1f);
        e.addButton = UIBuild.Button("AddFriend", go.transform);
        UIBuild.Place(e.addButton.gameObject, 0.62f, 0.1f, 1f, 0.9f);
        e.addText = UIBuild.Mesh("AddText", e.addButton.transform, string.Empty, 36f);
        UIBuild.Stretch(e.addText.gameObject);
        e.friendItemPrefab = FriendItem(go);
        return go;
    }

    static GameObject InvitationsTitle(string name) {
        GameObject go = UIBuild.Row(name, H);
        UIFriendsTitleInvitations e = go.AddComponent<UIFriendsTitleInvitations>();
        // The whole row is a button. The title takes the left 85%, and an arrow at the right
        // starts on the right-arrow sprite. Both sprites are stored on the component.
        e.btn = UIBuild.Button("Invitations", go.transform);
        UIBuild.Stretch(e.btn.gameObject);
        e.titleText = UIBuild.Mesh("InvitationsTitle", e.btn.transform, string.Empty, 44f);
        UIBuild.Place(e.titleText.gameObject, 0f, 0f, 0.85f, 1f);
        e.spriteArrowRight = Sprite.CreatePlaceholder("arrow_right");
        e.spriteArrowDown = Sprite.CreatePlaceholder("arrow_down");
        e.arrow = UIBuild.Image("Arrow", e.btn.transform, UIBuild.Dark);
        e.arrow.sprite = e.spriteArrowRight;
        UIBuild.Place(e.arrow.gameObject, 0.88f, 0.3f, 0.96f, 0.7f);
        e.friendItemPrefab = FriendItem(go);
        return go;
    }

    /// <summary>
    /// The hidden row that the friends screen copies for each friend or invitation: the pseudo
    /// ("Pseudo") and up to two buttons ("Btn1", "Btn2").
    /// </summary>
    static RectTransform FriendItem(GameObject header) {
        // Row makes the template unparented, so it is then parented under the header with false to
        // keep its top-anchored, full-width layout. The pseudo takes the left half, and Btn1 and
        // Btn2 get empty but non-null labels, so each carries a "Text" child. The template is
        // deactivated so it never shows itself, and its RectTransform is returned.
        GameObject go = UIBuild.Row("FriendItem", H);
        go.transform.SetParent(header.transform, false);
        UIBuild.Place(UIBuild.Mesh("Pseudo", go.transform, string.Empty, 40f).gameObject, 0f, 0f, 0.5f, 1f);
        UIBuild.Place(UIBuild.Button("Btn1", go.transform, string.Empty, 32).gameObject, 0.52f, 0.15f, 0.75f, 0.85f);
        UIBuild.Place(UIBuild.Button("Btn2", go.transform, string.Empty, 32).gameObject, 0.77f, 0.15f, 1f, 0.85f);
        go.SetActive(false);
        return UIBuild.Rect(go);
    }
}
