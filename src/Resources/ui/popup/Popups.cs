/*
 * Builds the popup hierarchies in code. Build keeps the last segment of the resource path and
 * calls one constructor per popup; the plain and activity-unavailable popups share one constructor
 * that differs only in its starting message. Backdrop supplies the shared frame: a dimmed,
 * clickable full-screen root holding a window. Arrow and Value lay out the up/value/down columns
 * used by both pickers. Each constructor adds its controller component and assigns every created
 * widget to that component's fields.
 */
using Drarelin;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popup views under ui/popup/: the default popup and the custom ones (shop, colour variants,
/// activity unavailable), the date and time pickers, and the activity card.
/// </summary>
[ResourceBuilder("ui/popup/Popup")]
[ResourceBuilder("ui/popup/PopupActivityUnavailable")]
[ResourceBuilder("ui/popup/DatePicker")]
[ResourceBuilder("ui/popup/TimePicker")]
[ResourceBuilder("ui/popup/ActivityPopup")]
[ResourceBuilder("ui/popup/ShopPop")]
[ResourceBuilder("ui/popup/ShopVariantPop")]
public static class PopupViewsBuilder {
    /// <summary>
    /// The switch matches the text after the last slash, so "ui/popup/ShopPop" selects Shop. A path
    /// with no slash is matched whole, and an unmatched name returns null. The matched name is
    /// reused as the root's name for both popup variants.
    /// </summary>
    public static GameObject Build(string path) {
        string name = path.Substring(path.LastIndexOf('/') + 1);
        switch (name) {
            case "Popup": return Popup(name, null);
            case "PopupActivityUnavailable": return Popup(name, "pop.activity.unavailable");
            case "DatePicker": return DatePicker();
            case "TimePicker": return TimePicker();
            case "ActivityPopup": return ActivityCard();
            case "ShopPop": return Shop();
            case "ShopVariantPop": return ShopVariant();
        }
        return null;
    }

    /// <summary>
    /// A dimmed full-screen background button (click-out) under a window.
    /// </summary>
    static GameObject Backdrop(string name, out Button background, out RectTransform window) {
        // The stretched root carries the dimming Image and a Button that targets it, so a tap
        // outside the window lands on that button. The window is a Light image spanning 0.08–0.92
        // across and 0.25–0.75 up. Its RectTransform and the button are returned through the out
        // parameters.
        GameObject root = UIBuild.Node(name, null);
        UIBuild.Stretch(root);
        Image bg = root.AddComponent<Image>();
        bg.color = new Color(0f, 0f, 0f, 0.6f);
        background = root.AddComponent<Button>();
        background.targetGraphic = bg;
        Image win = UIBuild.Image("Window", root.transform, UIBuild.Light);
        window = UIBuild.Place(win.gameObject, 0.08f, 0.25f, 0.92f, 0.75f);
        return root;
    }

    /// <summary>
    /// Fills the window from top to bottom: top image, title, message, share row, then two buttons
    /// side by side. The message starts as messageKey, or empty when it is null. So the plain Popup
    /// starts with no message, while the unavailable variant shows its key string.
    /// </summary>
    static GameObject Popup(string name, string messageKey) {
        Button background;
        RectTransform window;
        GameObject root = Backdrop(name, out background, out window);
        UIPopup p = root.AddComponent<UIPopup>();
        p.background = background;
        p.backgroundImage = root.GetComponent<Image>();
        p.window = window;
        p.topImage = UIBuild.Image("TopImage", window.transform, Color.white);
        UIBuild.Place(p.topImage.gameObject, 0.3f, 0.78f, 0.7f, 0.98f);
        p.title = UIBuild.Text("PopupTitle", window.transform, string.Empty, 52, TextAnchor.MiddleCenter);
        UIBuild.Place(p.title.gameObject, 0.05f, 0.65f, 0.95f, 0.78f);
        p.message = UIBuild.Text("PopupMessage", window.transform, messageKey ?? string.Empty, 40, TextAnchor.UpperCenter);
        UIBuild.Place(p.message.gameObject, 0.05f, 0.3f, 0.95f, 0.64f);
        // Each button's Text is fetched with GetComponentInChildren and stored as btn1Label or
        // btn2Label, so later code can set the labels directly.
        p.btn1 = UIBuild.Button("btn1", window.transform, string.Empty, 44);
        p.btn1Label = p.btn1.GetComponentInChildren<Text>();
        UIBuild.Place(p.btn1.gameObject, 0.05f, 0.05f, 0.48f, 0.2f);
        p.btn2 = UIBuild.Button("btn2", window.transform, string.Empty, 44);
        p.btn2Label = p.btn2.GetComponentInChildren<Text>();
        UIBuild.Place(p.btn2.gameObject, 0.52f, 0.05f, 0.95f, 0.2f);
        // The share row is built by ElementViewsBuilder and renamed. It is then reparented with
        // worldPositionStays false, so it keeps local values. Place then fits it into the 0.2–0.3
        // band between the message and the buttons.
        GameObject share = ElementViewsBuilder.Build("ui/elements/default/ShareButtons");
        share.name = "ShareButtons";
        share.transform.SetParent(window.transform, false);
        UIBuild.Place(share, 0.05f, 0.2f, 0.95f, 0.3f);
        p.shareButtons = share.GetComponent<UIElementShareButtons>();
        return root;
    }

    /// <summary>
    /// The label follows the name: "dayUp" ends in "Up" and gets "+", while "dayDown" gets "-". The
    /// four coordinates go straight to Place.
    /// </summary>
    static Button Arrow(string name, Transform parent, float x0, float y0, float x1, float y1) {
        Button b = UIBuild.Button(name, parent, name.EndsWith("Up") ? "+" : "-", 56);
        UIBuild.Place(b.gameObject, x0, y0, x1, y1);
        return b;
    }

    /// <summary>
    /// Values start as "00" in the 0.4–0.6 band. This sits between the up arrows at 0.62–0.78 and
    /// the down arrows at 0.22–0.38 used by both pickers, so only the horizontal extent varies.
    /// </summary>
    static Text Value(string name, Transform parent, float x0, float x1) {
        Text t = UIBuild.Text(name, parent, "00", 60, TextAnchor.MiddleCenter);
        UIBuild.Place(t.gameObject, x0, 0.4f, x1, 0.6f);
        return t;
    }

    /// <summary>
    /// Day, month and year columns sit at 0.05–0.3, 0.375–0.625 and 0.7–0.95. Each is 0.25 wide
    /// with 0.075 gaps and has an arrow above and below its value. OK and cancel share the bottom
    /// row, with OK on the right.
    /// </summary>
    static GameObject DatePicker() {
        Button background;
        RectTransform w;
        GameObject root = Backdrop("DatePicker", out background, out w);
        DatePickerPopup d = root.AddComponent<DatePickerPopup>();
        d.title = UIBuild.Text("DateTitle", w.transform, string.Empty, 48, TextAnchor.MiddleCenter);
        UIBuild.Place(d.title.gameObject, 0.05f, 0.82f, 0.95f, 0.97f);
        d.dayUp = Arrow("dayUp", w.transform, 0.05f, 0.62f, 0.3f, 0.78f);
        d.dayText = Value("Day", w.transform, 0.05f, 0.3f);
        d.dayDown = Arrow("dayDown", w.transform, 0.05f, 0.22f, 0.3f, 0.38f);
        d.monthUp = Arrow("monthUp", w.transform, 0.375f, 0.62f, 0.625f, 0.78f);
        d.monthText = Value("Month", w.transform, 0.375f, 0.625f);
        d.monthDown = Arrow("monthDown", w.transform, 0.375f, 0.22f, 0.625f, 0.38f);
        d.yearUp = Arrow("yearUp", w.transform, 0.7f, 0.62f, 0.95f, 0.78f);
        d.yearText = Value("Year", w.transform, 0.7f, 0.95f);
        d.yearDown = Arrow("yearDown", w.transform, 0.7f, 0.22f, 0.95f, 0.38f);
        d.okButton = UIBuild.Button("btn_ok", w.transform, "OK", 44);
        UIBuild.Place(d.okButton.gameObject, 0.52f, 0.03f, 0.95f, 0.17f);
        d.cancelButton = UIBuild.Button("btn_cancel", w.transform, "X", 44);
        UIBuild.Place(d.cancelButton.gameObject, 0.05f, 0.03f, 0.48f, 0.17f);
        return root;
    }

    /// <summary>
    /// Uses the same column scheme as the date picker, but with two wider columns: hours at
    /// 0.1–0.45 and minutes at 0.55–0.9. There is no title text.
    /// </summary>
    static GameObject TimePicker() {
        Button background;
        RectTransform w;
        GameObject root = Backdrop("TimePicker", out background, out w);
        TimePickerPopup t = root.AddComponent<TimePickerPopup>();
        t.hourUp = Arrow("hourUp", w.transform, 0.1f, 0.62f, 0.45f, 0.78f);
        t.hourText = Value("Hour", w.transform, 0.1f, 0.45f);
        t.hourDown = Arrow("hourDown", w.transform, 0.1f, 0.22f, 0.45f, 0.38f);
        t.minuteUp = Arrow("minuteUp", w.transform, 0.55f, 0.62f, 0.9f, 0.78f);
        t.minuteText = Value("Minute", w.transform, 0.55f, 0.9f);
        t.minuteDown = Arrow("minuteDown", w.transform, 0.55f, 0.22f, 0.9f, 0.38f);
        t.okButton = UIBuild.Button("btn_ok", w.transform, "OK", 44);
        UIBuild.Place(t.okButton.gameObject, 0.52f, 0.03f, 0.95f, 0.17f);
        t.cancelButton = UIBuild.Button("btn_cancel", w.transform, "X", 44);
        UIBuild.Place(t.cancelButton.gameObject, 0.05f, 0.03f, 0.48f, 0.17f);
        return root;
    }

    /// <summary>
    /// Creates centred, initially empty text across 0.05–0.95 of the parent's width, in the given
    /// vertical band. The size defaults to 40.
    /// </summary>
    static Text Line(string name, Transform parent, float y0, float y1, int size = 40) {
        Text t = UIBuild.Text(name, parent, string.Empty, size, TextAnchor.MiddleCenter);
        UIBuild.Place(t.gameObject, 0.05f, y0, 0.95f, y1);
        return t;
    }

    /// <summary>
    /// Unlike the other popups, the card has no Backdrop. Its root is placed at 0.05–0.95 by
    /// 0.15–0.7 of whatever parent it later receives and carries a Light background. Header
    /// controls sit above 0.57, and two content nodes below share the same 0–0.57 rectangle.
    /// </summary>
    static GameObject ActivityCard() {
        GameObject root = UIBuild.Node("ActivityPopup", null);
        UIBuild.Place(root, 0.05f, 0.15f, 0.95f, 0.7f);
        root.AddComponent<Image>().color = UIBuild.Light;
        ActivityPopup a = root.AddComponent<ActivityPopup>();
        a.logoActivity = UIBuild.Image("LogoActivity", root.transform, Color.white);
        UIBuild.Place(a.logoActivity.gameObject, 0.35f, 0.75f, 0.65f, 0.98f);
        a.title = Line("ActivityTitle", root.transform, 0.65f, 0.75f, 52);
        a.backBtn = UIBuild.Button("btn_back", root.transform, "<", 48);
        UIBuild.Place(a.backBtn.gameObject, 0.02f, 0.88f, 0.14f, 0.98f);
        a.questionMarkBtn = UIBuild.Button("btn_help", root.transform, "?", 48);
        UIBuild.Place(a.questionMarkBtn.gameObject, 0.86f, 0.88f, 0.98f, 0.98f);
        a.leftBtn = UIBuild.Button("btn_left", root.transform, "<<", 48);
        UIBuild.Place(a.leftBtn.gameObject, 0.02f, 0.7f, 0.14f, 0.82f);
        a.rightBtn = UIBuild.Button("btn_right", root.transform, ">>", 48);
        UIBuild.Place(a.rightBtn.gameObject, 0.86f, 0.7f, 0.98f, 0.82f);
        a.currentLevel = Line("CurrentLevel", root.transform, 0.57f, 0.65f);

        // ContenuActif holds the multiplier buttons, the upgrade button, the production lines and
        // the start button.
        GameObject active = UIBuild.Node("ContenuActif", root.transform);
        UIBuild.Place(active, 0f, 0f, 1f, 0.57f);
        a.ContenuActif = active;
        a.multi1Btn = UIBuild.Button("btn_x1", active.transform, "x1", 40);
        UIBuild.Place(a.multi1Btn.gameObject, 0.05f, 0.8f, 0.3f, 0.97f);
        a.multi10Btn = UIBuild.Button("btn_x10", active.transform, "x10", 40);
        UIBuild.Place(a.multi10Btn.gameObject, 0.375f, 0.8f, 0.625f, 0.97f);
        a.multi100Btn = UIBuild.Button("btn_x100", active.transform, "x100", 40);
        UIBuild.Place(a.multi100Btn.gameObject, 0.7f, 0.8f, 0.95f, 0.97f);
        a.upgradeBtn = UIBuild.Button("btn_upgrade", active.transform);
        UIBuild.Place(a.upgradeBtn.gameObject, 0.05f, 0.45f, 0.95f, 0.75f);
        a.shopBtnColor = Sprite.CreatePlaceholder("shop_btn_color");
        a.shopBtnDisabled = Sprite.CreatePlaceholder("shop_btn_disabled");
        a.upgradeBtn.image.sprite = a.shopBtnColor;
        // The upgrade button's face is split into three texts across its width: the label at
        // 0.05–0.4, left-aligned; the price at 0.4–0.7, centred; and the added amount at 0.7–0.95,
        // right-aligned.
        a.upgrade = UIBuild.Text("UpgradeLabel", a.upgradeBtn.transform, string.Empty, 40, TextAnchor.MiddleLeft);
        UIBuild.Place(a.upgrade.gameObject, 0.05f, 0f, 0.4f, 1f);
        a.price = UIBuild.Text("Price", a.upgradeBtn.transform, string.Empty, 40, TextAnchor.MiddleCenter);
        UIBuild.Place(a.price.gameObject, 0.4f, 0f, 0.7f, 1f);
        a.addPps = UIBuild.Text("AddPps", a.upgradeBtn.transform, string.Empty, 36, TextAnchor.MiddleRight);
        UIBuild.Place(a.addPps.gameObject, 0.7f, 0f, 0.95f, 1f);
        a.ppsTotal = Line("PpsTotal", active.transform, 0.35f, 0.43f, 34);
        a.ppsDetailed = Line("PpsDetailed", active.transform, 0.27f, 0.35f, 30);
        a.startButton = UIBuild.Button("btn_play", active.transform);
        UIBuild.Place(a.startButton.gameObject, 0.25f, 0.03f, 0.75f, 0.24f);
        a.playBtn = UIBuild.Text("PlayLabel", a.startButton.transform, string.Empty, 48, TextAnchor.MiddleCenter);
        UIBuild.Stretch(a.playBtn.gameObject);

        // ContenuLocked covers exactly the same area as ContenuActif and is deactivated before
        // returning, so a freshly built card shows only the active content.
        GameObject locked = UIBuild.Node("ContenuLocked", root.transform);
        UIBuild.Place(locked, 0f, 0f, 1f, 0.57f);
        a.ContenuLocked = locked;
        a.lockedText = Line("LockedText", locked.transform, 0.7f, 0.95f);
        Image gauge = UIBuild.Image("JaugeCirculaire", locked.transform, Color.white);
        // The gauge uses a radial 360 fill. Its days text is stretched over it, so the count sits
        // inside the circle.
        gauge.type = Image.Type.Filled;
        gauge.fillMethod = Image.FillMethod.Radial360;
        UIBuild.Place(gauge.gameObject, 0.35f, 0.3f, 0.65f, 0.68f);
        a.JaugeCirculaire = gauge.gameObject;
        a.daysBeforeunlockText = UIBuild.Text("DaysBeforeUnlock", gauge.transform, string.Empty, 40, TextAnchor.MiddleCenter);
        UIBuild.Stretch(a.daysBeforeunlockText.gameObject);
        // The locked play button is built non-interactable. Only its label is stored on the card,
        // not the button itself.
        Button broken = UIBuild.Button("btn_play_locked", locked.transform);
        broken.interactable = false;
        UIBuild.Place(broken.gameObject, 0.25f, 0.03f, 0.75f, 0.24f);
        a.playBtnBroken = UIBuild.Text("PlayLockedLabel", broken.transform, string.Empty, 48, TextAnchor.MiddleCenter);
        UIBuild.Stretch(a.playBtnBroken.gameObject);
        locked.SetActive(false);
        return root;
    }

    /// <summary>
    /// There is no dimming backdrop here. The root is stretched, with the window in its lower part
    /// at 0.05–0.6 of the height.
    /// </summary>
    static GameObject Shop() {
        GameObject root = UIBuild.Node("ShopPop", null);
        UIBuild.Stretch(root);
        UIShop s = root.AddComponent<UIShop>();
        Image win = UIBuild.Image("Window", root.transform, UIBuild.Light);
        UIBuild.Place(win.gameObject, 0.05f, 0.05f, 0.95f, 0.6f);
        s.coinsText = UIBuild.Text("ShopCoins", win.transform, string.Empty, 44, TextAnchor.MiddleCenter);
        UIBuild.Place(s.coinsText.gameObject, 0.1f, 0.88f, 0.9f, 0.98f);
        s.closeButton = UIBuild.Button("btn_close", win.transform, "X", 48);
        UIBuild.Place(s.closeButton.gameObject, 0.88f, 0.88f, 0.98f, 0.98f);
        GameObject list = UIBuild.Node("ShopList", win.transform);
        s.list = UIBuild.Place(list, 0.03f, 0.02f, 0.97f, 0.86f);
        // With childControlHeight and childForceExpandHeight off, the layout stacks rows at their
        // own heights, 10 units apart, instead of resizing them to fill the list.
        VerticalLayoutGroup vl = list.AddComponent<VerticalLayoutGroup>();
        vl.childControlHeight = false;
        vl.childForceExpandHeight = false;
        vl.spacing = 10f;

        // The item template is parented to the popup root, not the list, and is then deactivated.
        // This keeps it hidden and outside the vertical layout. UIShop receives it as itemPrefab.
        GameObject item = UIBuild.Row("ShopItem", 120f);
        item.transform.SetParent(root.transform, false);
        UIShopItem it = item.AddComponent<UIShopItem>();
        it.icon = UIBuild.Image("Icon", item.transform, Color.white);
        UIBuild.Place(it.icon.gameObject, 0f, 0.05f, 0.15f, 0.95f);
        it.title = UIBuild.Text("ItemTitle", item.transform, string.Empty, 38, TextAnchor.MiddleLeft);
        UIBuild.Place(it.title.gameObject, 0.17f, 0f, 0.6f, 1f);
        it.buyButton = UIBuild.Button("btn_buy", item.transform);
        UIBuild.Place(it.buyButton.gameObject, 0.62f, 0.1f, 1f, 0.9f);
        it.price = UIBuild.Text("Price", it.buyButton.transform, string.Empty, 38, TextAnchor.MiddleCenter);
        UIBuild.Stretch(it.price.gameObject);
        item.SetActive(false);
        s.itemPrefab = it;
        return root;
    }

    static GameObject ShopVariant() {
        GameObject root = UIBuild.Node("ShopVariantPop", null);
        UIBuild.Stretch(root);
        ShopVariantPopup p = root.AddComponent<ShopVariantPopup>();
        Image win = UIBuild.Image("Window", root.transform, UIBuild.Light);
        UIBuild.Place(win.gameObject, 0.05f, 0.05f, 0.95f, 0.45f);
        p.shopIcon = UIBuild.Image("ShopIcon", win.transform, Color.white);
        UIBuild.Place(p.shopIcon.gameObject, 0.03f, 0.55f, 0.3f, 0.95f);
        p.titleMesh = UIBuild.Mesh("ItemTitle", win.transform, string.Empty, 48f);
        UIBuild.Place(p.titleMesh.gameObject, 0.33f, 0.8f, 0.97f, 0.95f);
        p.desc = UIBuild.Text("ItemDesc", win.transform, string.Empty, 34, TextAnchor.UpperLeft);
        UIBuild.Place(p.desc.gameObject, 0.33f, 0.55f, 0.97f, 0.78f);
        // Circle i spans 0.03 + 0.12i to 0.13 + 0.12i. Circle 0 takes 0.03–0.13 and circle 7 takes
        // 0.87–0.97, each 0.1 wide with 0.02 between.
        p.variantCircles = new ShopVariantCircle[8];
        for (int i = 0; i < p.variantCircles.Length; i++) {
            Button b = UIBuild.Button("Variant" + i, win.transform);
            UIBuild.Place(b.gameObject, 0.03f + i * 0.12f, 0.3f, 0.13f + i * 0.12f, 0.5f);
            ShopVariantCircle c = b.gameObject.AddComponent<ShopVariantCircle>();
            c.button = b;
            // back is the button's own image. The selection mark is a Dark inner square at
            // 0.35–0.65 with raycastTarget off, so taps on it still reach the circle's button.
            c.back = b.image;
            Image sel = UIBuild.Image("Selection", b.transform, UIBuild.Dark);
            UIBuild.Place(sel.gameObject, 0.35f, 0.35f, 0.65f, 0.65f);
            sel.raycastTarget = false;
            c.selection = sel.gameObject;
            p.variantCircles[i] = c;
        }
        // The buy button holds the coin icon in its left fifth, with the price filling the
        // remaining 0.2–1 of its width.
        p.buyButton = UIBuild.Button("btn_buy", win.transform);
        UIBuild.Place(p.buyButton.gameObject, 0.3f, 0.04f, 0.7f, 0.25f);
        p.coinIcon = UIBuild.Image("CoinIcon", p.buyButton.transform, Color.white, "coin_icon");
        UIBuild.Place(p.coinIcon.gameObject, 0.03f, 0.15f, 0.2f, 0.85f);
        p.price = UIBuild.Text("Price", p.buyButton.transform, string.Empty, 40, TextAnchor.MiddleCenter);
        UIBuild.Place(p.price.gameObject, 0.2f, 0f, 1f, 1f);
        return root;
    }
}
