/*
 * Builds the activity screen views in code as GameObject hierarchies: the HUD shared by every
 * mini-game, one overlay per mini-game, a combo badge and a large gain text. Build reads the last
 * segment of the requested resource path and passes control to one private builder. Each builder
 * creates an unparented RectTransform root, adds the game's view component and fills its fields
 * with children made through UIBuild. The mini-game overlays all start from Overlay, which adds
 * the rect and the hidden bonus text that every ActivityUI carries. Layouts use anchor fractions
 * of the parent, so each view scales with the space it is placed in.
 */
using Drarelin;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The activity UI views: the UI every mini-game shares (activity/CommonActivityUI), the
/// mini-game overlays loaded by name (ui/activity/YogaUI, PecheUI, BalloonUI, BoxeUI), and the combo
/// badge and big gain text the activities' shared properties point at
/// (ui/activity/ComboDisplay, ui/activity/BigHitText).
/// </summary>
[ResourceBuilder("activity/CommonActivityUI")]
[ResourceBuilder("ui/activity/YogaUI")]
[ResourceBuilder("ui/activity/PecheUI")]
[ResourceBuilder("ui/activity/BalloonUI")]
[ResourceBuilder("ui/activity/BoxeUI")]
[ResourceBuilder("ui/activity/ComboDisplay")]
[ResourceBuilder("ui/activity/BigHitText")]
public static class ActivityViewsBuilder {
    /// <summary>
    /// Only the text after the last '/' selects the view, so "ui/activity/YogaUI" and "YogaUI" both
    /// give the yoga overlay. With no slash, LastIndexOf gives -1 and the whole string is used. An
    /// unknown name falls through the switch and returns null.
    /// </summary>
    public static GameObject Build(string path) {
        string name = path.Substring(path.LastIndexOf('/') + 1);
        switch (name) {
            case "CommonActivityUI": return Common();
            case "YogaUI": return Yoga();
            case "PecheUI": return Peche();
            case "BalloonUI": return Balloon();
            case "BoxeUI": return Boxe();
            case "ComboDisplay": return Combo();
            case "BigHitText": return BigHitText();
        }
        return null;
    }

    /// <summary>
    /// Makes a read-only progress bar. The slider is made non-interactable so it cannot be dragged,
    /// and it fills the anchor box from (x0, y0) to (x1, y1) of its parent.
    /// </summary>
    static Slider Bar(string name, Transform parent, float x0, float y0, float x1, float y1) {
        Slider s = UIBuild.Slider(name, parent);
        s.interactable = false;
        UIBuild.Place(s.gameObject, x0, y0, x1, y1);
        return s;
    }

    /// <summary>
    /// The root stretches over its parent and gets a CanvasGroup at full alpha. Every other part is
    /// a child of it, and the fields of CommonActivityUI and its ActivityBarUI are the only links
    /// from the scripts to these children. A field that is not assigned here stays null.
    /// </summary>
    static GameObject Common() {
        GameObject root = UIBuild.Node("CommonActivityUI", null);
        UIBuild.Stretch(root);
        UIBuild.Group(root);
        CommonActivityUI c = root.AddComponent<CommonActivityUI>();
        // pictograms by activity index (0 run, 1 fishing, 3 boxing, 4 yoga, 6 orchestra...)
        c.activityPicto = UIBuild.Sprites(new string[] { "picto_course", "picto_peche", "picto_mongolfiere", "picto_boxe", "picto_yoga", "picto_taupe", "picto_orchestre", "picto_smoothie", "picto_nage" });

        // The back button sits in the top-left corner, from 2% to 14% of the width and 93% to 99%
        // of the height. That is just above the activity bar band, which runs from 86% to 93%.
        c.backButton = UIBuild.Button("btn_activity_back", root.transform, "<", 48);
        UIBuild.Place(c.backButton.gameObject, 0.02f, 0.93f, 0.14f, 0.99f);

        // coinRateTransform holds the band's RectTransform as returned by Place, so the whole
        // coin-rate line can be handled as one box while its text fills it.
        GameObject rate = UIBuild.Node("CoinRate", root.transform);
        c.coinRateTransform = UIBuild.Place(rate, 0.2f, 0.8f, 0.8f, 0.86f);
        c.coinRateText = UIBuild.Text("CoinRateText", rate.transform, string.Empty, 40, TextAnchor.MiddleCenter, UIBuild.Light);
        UIBuild.Stretch(c.coinRateText.gameObject);

        // The upgrade button is called without a label, so it makes no text of its own. Its label
        // is a separate stretched child, kept in upgradeButtonLabel.
        c.upgradeButton = UIBuild.Button("btn_activity_upgrade", root.transform);
        UIBuild.Place(c.upgradeButton.gameObject, 0.65f, 0.02f, 0.98f, 0.1f);
        c.upgradeButtonLabel = UIBuild.Text("UpgradeLabel", c.upgradeButton.transform, string.Empty, 36, TextAnchor.MiddleCenter);
        UIBuild.Stretch(c.upgradeButtonLabel.gameObject);

        // The bar is a horizontal band split across its width. The picto takes 2–12%. The timer
        // takes the top half and the jauge the bottom half of 14–60%. The current multiplier takes
        // 62–80% and the global multiplier 82–98%.
        GameObject barGo = UIBuild.Node("ActivityBar", root.transform);
        UIBuild.Place(barGo, 0f, 0.86f, 1f, 0.93f);
        ActivityBarUI bar = barGo.AddComponent<ActivityBarUI>();
        c.barUI = bar;
        bar.gamePicto = UIBuild.Image("GamePicto", barGo.transform, Color.white);
        UIBuild.Place(bar.gamePicto.gameObject, 0.02f, 0.05f, 0.12f, 0.95f);
        bar.gameTimer = Bar("GameTimer", barGo.transform, 0.14f, 0.55f, 0.6f, 0.95f);
        // The timer's fill Image is kept separately so its colour can be set directly.
        // UIBuild.Slider always sets fillRect, so this lookup has a target.
        bar.gameTimerColor = bar.gameTimer.fillRect.GetComponent<Image>();
        bar.jauge = Bar("Jauge", barGo.transform, 0.14f, 0.05f, 0.6f, 0.45f);
        // The multiplier box is split at 35%. The "x" is right-aligned in the left part and the
        // number left-aligned in the right part, so the two meet at the split whatever the
        // number's width.
        GameObject mult = UIBuild.Node("CurrentGameMult", barGo.transform);
        bar.currentGameMultContainer = UIBuild.Place(mult, 0.62f, 0f, 0.8f, 1f);
        bar.defaultComboFont = new Font("combo_default");
        bar.upComboFont = new Font("combo_up");
        bar.currentGameMultUnit = UIBuild.Text("MultUnit", mult.transform, "x", 36, TextAnchor.MiddleRight, UIBuild.Light);
        UIBuild.Place(bar.currentGameMultUnit.gameObject, 0f, 0f, 0.35f, 1f);
        bar.currentGameMult = UIBuild.Text("MultValue", mult.transform, "1", 56, TextAnchor.MiddleLeft, UIBuild.Light);
        UIBuild.Place(bar.currentGameMult.gameObject, 0.35f, 0f, 1f, 1f);
        // Both texts start on the default combo font; upComboFont is only stored on the bar here.
        bar.currentGameMultUnit.font = bar.defaultComboFont;
        bar.currentGameMult.font = bar.defaultComboFont;
        // These are the colours for a rising and a falling combo, kept on the bar for its script
        // to use.
        bar.upCombo = new Color32(120, 220, 90, 255);
        bar.downCombo = new Color32(240, 90, 60, 255);
        bar.globalMult = Bar("GlobalMult", barGo.transform, 0.82f, 0.55f, 0.98f, 0.95f);
        bar.globalMultText = UIBuild.Text("GlobalMultText", barGo.transform, string.Empty, 32, TextAnchor.MiddleCenter, UIBuild.Light);
        UIBuild.Place(bar.globalMultText.gameObject, 0.82f, 0.05f, 0.98f, 0.45f);
        // Only the global multiplier slider starts hidden; its text below it stays active.
        bar.globalMult.gameObject.SetActive(false);

        // The coin pop template sits under the pool's stretched node and is left inactive, so the
        // template itself never shows. Its Text keeps the default centred anchors with a fixed 300
        // by 60 size instead of stretching.
        GameObject pool = UIBuild.Node("CoinTextPool", root.transform);
        UIBuild.Stretch(pool);
        c.coinTextPool = pool.AddComponent<CoinTextPool>();
        Text pop = UIBuild.Text("CoinTextPop", pool.transform, string.Empty, 40, TextAnchor.MiddleCenter, UIBuild.Light);
        UIBuild.Rect(pop.gameObject).sizeDelta = new Vector2(300f, 60f);
        CoinTextPop ctp = pop.gameObject.AddComponent<CoinTextPop>();
        ctp.text = pop;
        pop.gameObject.SetActive(false);
        c.coinTextPool.prefab = ctp;
        return root;
    }

    /// <summary>
    /// Builds the shared start of every mini-game overlay: a stretched root, the T component, its
    /// rect, and a large bonus text in the 10–90% by 55–65% band. The bonus text's CanvasGroup is
    /// created at alpha 0, so it is invisible until something raises it. T must derive from
    /// ActivityUI, which declares rect and bonusText.
    /// </summary>
    static T Overlay<T>(string name) where T : ActivityUI {
        GameObject root = UIBuild.Node(name, null);
        UIBuild.Stretch(root);
        T ui = root.AddComponent<T>();
        ui.rect = UIBuild.Rect(root);
        ui.bonusText = UIBuild.Text("BonusText", root.transform, string.Empty, 64, TextAnchor.MiddleCenter, UIBuild.Light);
        UIBuild.Place(ui.bonusText.gameObject, 0.1f, 0.55f, 0.9f, 0.65f);
        UIBuild.Group(ui.bonusText.gameObject, 0f);
        return ui;
    }

    static GameObject Yoga() {
        YogaUI ui = Overlay<YogaUI>("YogaUI");
        // The debug text is a TextMeshPro text, unlike the legacy Text used for the other overlay
        // texts.
        ui.debugText = UIBuild.Mesh("DebugText", ui.transform, string.Empty, 30f);
        UIBuild.Place(ui.debugText.gameObject, 0.02f, 0.6f, 0.5f, 0.8f);
        // The ghost image is white at half alpha, over the middle of the screen.
        ui.gost = UIBuild.Image("Gost", ui.transform, new Color(1f, 1f, 1f, 0.5f), "yoga_gost").gameObject;
        UIBuild.Place(ui.gost, 0.35f, 0.3f, 0.65f, 0.5f);
        return ui.gameObject;
    }

    static GameObject Peche() {
        PecheUI ui = Overlay<PecheUI>("PecheUI");
        // The multiplier, gain and weight lines are stacked in touching 7% bands (45–52%, 38–45%
        // and 31–38%), just below the bonus text band.
        ui.multiplierText = UIBuild.Text("MultiplierText", ui.transform, string.Empty, 48, TextAnchor.MiddleCenter, UIBuild.Light);
        UIBuild.Place(ui.multiplierText.gameObject, 0.1f, 0.45f, 0.9f, 0.52f);
        ui.gainText = UIBuild.Text("GainText", ui.transform, string.Empty, 48, TextAnchor.MiddleCenter, UIBuild.Light);
        UIBuild.Place(ui.gainText.gameObject, 0.1f, 0.38f, 0.9f, 0.45f);
        ui.weightText = UIBuild.Text("WeightText", ui.transform, string.Empty, 48, TextAnchor.MiddleCenter, UIBuild.Light);
        UIBuild.Place(ui.weightText.gameObject, 0.1f, 0.31f, 0.9f, 0.38f);
        ui.shine = UIBuild.Image("Shine", ui.transform, Color.white, "peche_shine").gameObject;
        UIBuild.Place(ui.shine, 0.3f, 0.3f, 0.7f, 0.55f);
        // The shine image starts hidden.
        ui.shine.SetActive(false);
        return ui.gameObject;
    }

    static GameObject Balloon() {
        BalloonUI ui = Overlay<BalloonUI>("BalloonUI");
        // The letters row spans 5–95% of the width near the top, with one CanvasGroup at full
        // alpha over the whole row.
        GameObject all = UIBuild.Node("Letters", ui.transform);
        UIBuild.Place(all, 0.05f, 0.7f, 0.95f, 0.78f);
        ui.allLettersGroup = UIBuild.Group(all);
        // Entry i of letters is paired with KongLetters value i, so shown[i] is the text displayed
        // for that value.
        string[] shown = new string[] { "S", "M", "O", "K", "I", "T", "T", "E", "N" };
        ui.letters = new BalloonUILetters[shown.Length];
        for (int i = 0; i < shown.Length; i++) {
            // If i is not a defined KongLetters value, the enum prints as its number, so the names
            // stay distinct either way.
            Text t = UIBuild.Text("Letter_" + (KongLetters)i, all.transform, shown[i], 60, TextAnchor.MiddleCenter, UIBuild.Light);
            BalloonUILetters l = new BalloonUILetters();
            l.letter = (KongLetters)i;
            // Each letter takes a ninth of the row: i = 4 spans 4/9 ≈ 0.444 to 5/9 ≈ 0.556. Each
            // letter has its own CanvasGroup at alpha 0, so all letters start hidden and can be
            // shown one by one.
            l.rect = UIBuild.Place(t.gameObject, i / 9f, 0f, (i + 1) / 9f, 1f);
            l.group = UIBuild.Group(t.gameObject, 0f);
            ui.letters[i] = l;
        }
        return ui.gameObject;
    }

    /// <summary>
    /// The boxing screen: the notes fall from the top of the spawn zone (the whole screen, its own
    /// canvas) through the event zone, where the cursors stand, to the bottom zone.
    /// </summary>
    static GameObject Boxe() {
        // The note spawn zone covers the whole overlay and gets a Canvas of its own, so the notes
        // draw in a nested canvas.
        BoxeUI ui = Overlay<BoxeUI>("BoxeUI");
        ui.noteSpawnZone = UIBuild.Node("NoteSpawnZone", ui.transform);
        UIBuild.Stretch(ui.noteSpawnZone);
        ui.noteSpawnZone.AddComponent<Canvas>();
        // The event zone is a translucent band from 15% to 26% of the height. Both cursors sit in
        // this same band, at 10–40% and 60–90% of the width.
        ui.eventZone = UIBuild.Image("EventZone", ui.transform, new Color(1f, 1f, 1f, 0.3f)).gameObject;
        UIBuild.Place(ui.eventZone, 0f, 0.15f, 1f, 0.26f);
        // The bottom zone is a plain node over the lowest 5%, with no graphic.
        ui.bottomZone = UIBuild.Node("BottomZone", ui.transform);
        UIBuild.Place(ui.bottomZone, 0f, 0f, 1f, 0.05f);
        ui.leftCursor = UIBuild.Image("LeftCursor", ui.transform, UIBuild.Light, "boxe_cursor").gameObject;
        UIBuild.Place(ui.leftCursor, 0.1f, 0.15f, 0.4f, 0.26f);
        ui.rightCursor = UIBuild.Image("RightCursor", ui.transform, UIBuild.Light, "boxe_cursor").gameObject;
        UIBuild.Place(ui.rightCursor, 0.6f, 0.15f, 0.9f, 0.26f);
        // Children draw in sibling order, and Overlay created the bonus text before every part
        // above. Moving it last draws it over the notes, the zones and the cursors.
        ui.bonusText.transform.SetAsLastSibling();
        return ui.gameObject;
    }

    /// <summary>
    /// The combo badge is a fixed box at 35–65% of the width and 60–70% of the height. Its
    /// CanvasGroup is kept in group, and the value text fills the box.
    /// </summary>
    static GameObject Combo() {
        GameObject root = UIBuild.Node("ComboDisplay", null);
        UIBuild.Place(root, 0.35f, 0.6f, 0.65f, 0.7f);
        UIComboDisplay c = root.AddComponent<UIComboDisplay>();
        c.group = UIBuild.Group(root);
        c.valueText = UIBuild.Text("ComboValue", root.transform, string.Empty, 72, TextAnchor.MiddleCenter, UIBuild.Light);
        UIBuild.Stretch(c.valueText.gameObject);
        return root;
    }

    /// <summary>
    /// Unlike the other views, this root sets no anchors, only a 500 by 120 size, so it keeps the
    /// default centred anchors and a fixed size. Its child text stretches over that box. The
    /// CanvasGroup is added but not kept in any field.
    /// </summary>
    static GameObject BigHitText() {
        GameObject root = UIBuild.Node("BigHitText", null);
        UIBuild.Rect(root).sizeDelta = new Vector2(500f, 120f);
        UIBuild.Group(root);
        Text t = UIBuild.Text("Text", root.transform, string.Empty, 72, TextAnchor.MiddleCenter, UIBuild.Light);
        UIBuild.Stretch(t.gameObject);
        return root;
    }
}
