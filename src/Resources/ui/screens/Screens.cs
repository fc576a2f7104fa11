/*
 * Builds screen prefabs in code. Build picks a builder from the last segment of the resource path.
 * Frame gives the layout shared by UIScreen-based screens: a dark background, a header, a vertical
 * scroll view and an overlay. It returns the scroll content, which Common and Register both use.
 * LangSelect builds its own simpler layout. Register chooses its page sequence by GameType. Each
 * page has a form under the scroll content and a breadcrumb under a strip below the header. Once
 * all pages exist, they are numbered, and the strip is split evenly among their breadcrumbs.
 */
using Drarelin;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Screen views (UIManager.CreateScreen loads "ui/screens/" + name): the common Screen that the
/// decorators fill, the language picker and the three register flows.
/// </summary>
[ResourceBuilder("ui/screens/Screen")]
[ResourceBuilder("ui/screens/LangSelectScreen")]
[ResourceBuilder("ui/screens/Register")]
[ResourceBuilder("ui/screens/Register_B2B")]
[ResourceBuilder("ui/screens/Register_Park")]
public static class ScreenViewsBuilder {
    public static GameObject Build(string path) {
        // "ui/screens/Register_B2B" gives "Register_B2B"; a path without '/' gives -1 + 1 = 0, so
        // the whole string is used.
        string name = path.Substring(path.LastIndexOf('/') + 1);
        switch (name) {
            case "Screen": return Common();
            case "LangSelectScreen": return LangSelect();
            case "Register": return Register(name, GameType.DRARELIN);
            case "Register_B2B": return Register(name, GameType.DRARELIN_B2B);
            case "Register_Park": return Register(name, GameType.DRARELIN_PARK);
        }
        // Any name that is not one of the five cases gets null.
        return null;
    }

    /// <summary>
    /// Root with background, title bar (btn_back, title, btn_close as a direct child), a vertical
    /// scroll view whose "Content" is returned, and a hidden overlay on top.
    /// </summary>
    static RectTransform Frame(GameObject root, UIScreen screen) {
        UIBuild.Stretch(root);
        Image bg = root.AddComponent<Image>();
        bg.color = UIBuild.Dark;
        screen.canvasGroup = UIBuild.Group(root);

        GameObject header = UIBuild.Node("Header", root.transform);
        UIBuild.Place(header, 0f, 0.9f, 1f, 1f);
        screen.title = UIBuild.Text("Title", header.transform, string.Empty, 56, TextAnchor.MiddleCenter, UIBuild.Light);
        UIBuild.Place(screen.title.gameObject, 0.15f, 0f, 0.85f, 1f);
        screen.btn_back = UIBuild.Button("btn_back", header.transform);
        UIBuild.Place(screen.btn_back.gameObject, 0.02f, 0.15f, 0.13f, 0.85f);
        // The close button is parented to the root, not the header, so its fractions are of the
        // whole screen: 0.915 to 0.985 falls inside the header's 0.9 to 1 band.
        screen.btn_close = UIBuild.Button("btn_close", root.transform);
        UIBuild.Place(screen.btn_close.gameObject, 0.87f, 0.915f, 0.98f, 0.985f);
        // The button first shows the "btn_back_menu" sprite, while the "btn_close" sprite is kept
        // aside in btn_closeReal.
        screen.btn_close.image.sprite = Sprite.CreatePlaceholder("btn_back_menu");
        screen.btn_closeReal = Sprite.CreatePlaceholder("btn_close");

        GameObject scroll = UIBuild.Node("Scroll", root.transform);
        UIBuild.Place(scroll, 0.04f, 0f, 0.96f, 0.9f);
        ScrollRect sr = scroll.AddComponent<ScrollRect>();
        sr.horizontal = false;
        sr.vertical = true;
        GameObject viewport = UIBuild.Node("Viewport", scroll.transform);
        UIBuild.Stretch(viewport);
        // RectMask2D clips the scrolled content to the viewport's rectangle.
        viewport.AddComponent<RectMask2D>();
        sr.viewport = UIBuild.Rect(viewport);
        GameObject content = UIBuild.Node("Content", viewport.transform);
        RectTransform cr = UIBuild.Rect(content);
        // The content is anchored across the top edge with its pivot at the top and zero size, so
        // its height grows downward from the top of the viewport.
        cr.anchorMin = new Vector2(0f, 1f);
        cr.anchorMax = new Vector2(1f, 1f);
        cr.pivot = new Vector2(0.5f, 1f);
        cr.sizeDelta = Vector2.zero;
        sr.content = cr;

        // The overlay is added as the root's last child, so Unity UI draws it over the header and
        // scroll view; it is black at 0.6 alpha.
        Image overlay = UIBuild.Image("Overlay", root.transform, new Color(0f, 0f, 0f, 0.6f));
        UIBuild.Stretch(overlay.gameObject);
        screen.overlay = overlay.rectTransform;
        return cr;
    }

    static GameObject Common() {
        GameObject root = UIBuild.Node("Screen", null);
        UIScreen screen = root.AddComponent<UIScreen>();
        screen.content = Frame(root, screen);
        return root;
    }

    /// <summary>
    /// This screen does not use Frame: it has a light background, a title, two dropdowns and a
    /// start button, with no header or scroll view.
    /// </summary>
    static GameObject LangSelect() {
        GameObject root = UIBuild.Node("LangSelectScreen", null);
        UIBuild.Stretch(root);
        root.AddComponent<Image>().color = UIBuild.Light;
        LangSelectScreen s = root.AddComponent<LangSelectScreen>();
        s.canvasGroup = UIBuild.Group(root);
        s.titleMesh = UIBuild.Mesh("Title", root.transform, "lang.select", 60f);
        UIBuild.Place(s.titleMesh.gameObject, 0.1f, 0.75f, 0.9f, 0.85f);
        s.languageDropDown = UIBuild.Dropdown("LanguageDropDown", root.transform);
        UIBuild.Place(s.languageDropDown.gameObject, 0.1f, 0.6f, 0.9f, 0.67f);
        s.countryDropDown = UIBuild.Dropdown("CountryDropDown", root.transform);
        UIBuild.Place(s.countryDropDown.gameObject, 0.1f, 0.48f, 0.9f, 0.55f);
        s.startButton = UIBuild.Button("StartButton", root.transform);
        UIBuild.Place(s.startButton.gameObject, 0.25f, 0.25f, 0.75f, 0.33f);
        // The start label is stretched over the whole button; like the title, it gets a key string
        // as its text.
        s.startButtonText = UIBuild.Mesh("StartButtonText", s.startButton.transform, "btn_start", 48f);
        UIBuild.Stretch(s.startButtonText.gameObject);
        return root;
    }

    static GameObject Register(string name, GameType gameType) {
        GameObject root = UIBuild.Node(name, null);
        UIRegister r = root.AddComponent<UIRegister>();
        RectTransform content = Frame(root, r);
        // Frame created the title with empty text; the register flows show the key
        // "register.title".
        r.title.text = "register.title";
        // This finds the ScrollRect that Frame made; passing true also searches inactive children.
        r.mainScroll = root.GetComponentInChildren<ScrollRect>(true);
        // VerticalSizeForce sits on the scroll content that every page form is parented to, with
        // 200 of bottom padding.
        r.verticalSizeForce = content.gameObject.AddComponent<VerticalSizeForce>();
        r.verticalSizeForce.bottomPadding = 200f;
        r.datePickerPrefab = Resources.Load<GameObject>("ui/popup/DatePicker");

        GameObject crumbs = UIBuild.Node("BreadCrumbs", root.transform);
        // The breadcrumb strip spans 0.88 to 0.9, directly under the header band that starts at
        // 0.9.
        UIBuild.Place(crumbs, 0.1f, 0.88f, 0.9f, 0.9f);
        r.header = UIBuild.Rect(crumbs);

        System.Collections.Generic.List<UIRegister.UIRegisterPage> pages = new System.Collections.Generic.List<UIRegister.UIRegisterPage>();
        // The park flow uses a form object named "RegisterForm park"; the others use
        // "RegisterForm1".
        string firstForm = gameType == GameType.DRARELIN_PARK ? "RegisterForm park" : "RegisterForm1";
        pages.Add(Page<UIFormID>(r, content, crumbs, UIRegister.UIRegisterPageType.ID, firstForm));
        // The park flow has two pages, ID and customization. The other flows have ten: ID, Q1,
        // test intro, six test questions and results.
        if (gameType == GameType.DRARELIN_PARK) {
            pages.Add(Page<UIFormCustomize>(r, content, crumbs, UIRegister.UIRegisterPageType.CUSTOMIZATION, "RegisterCustomize"));
        } else {
            pages.Add(Page<UIFormQ1>(r, content, crumbs, UIRegister.UIRegisterPageType.Q1, "RegisterQ1"));
            UIRegister.UIRegisterPage intro = Page<UIFormMessage>(r, content, crumbs, UIRegister.UIRegisterPageType.TEST_INTRO, "RegisterTestIntro");
            // The form was added as UIFormMessage by Page, so this cast matches it.
            UIFormMessage m = (UIFormMessage)intro.form;
            m.titleKey = "test.intro.title";
            m.textKeys = new string[] { "test.intro.text" };
            pages.Add(intro);
            // the six questions of the Fagerstrom test, with its scores
            int[][] scores = new int[][] {
                new int[] { 3, 2, 1, 0 },  // first cigarette after waking: 5 min, 6-30 min, 31-60 min, later
                new int[] { 1, 0 },        // hard not to smoke where it is forbidden: yes, no
                new int[] { 1, 0 },        // cigarette hardest to give up: the first, any other
                new int[] { 0, 1, 2, 3 },  // cigarettes a day: 10 or less, 11-20, 21-30, 31 or more
                new int[] { 1, 0 },        // smoke more in the morning: yes, no
                new int[] { 1, 0 },        // smoke when ill in bed: yes, no
            };
            // This array runs parallel to scores: types[q] and scores[q] describe the same
            // question.
            UIRegister.UIRegisterPageType[] types = new UIRegister.UIRegisterPageType[] {
                UIRegister.UIRegisterPageType.TEST_Q1, UIRegister.UIRegisterPageType.TEST_Q2, UIRegister.UIRegisterPageType.TEST_Q3,
                UIRegister.UIRegisterPageType.TEST_Q4, UIRegister.UIRegisterPageType.TEST_Q5, UIRegister.UIRegisterPageType.TEST_Q6 };
            // Page objects are named RegisterTestQ1 to RegisterTestQ6, and their keys are
            // "test.q1.title" to "test.q6.title".
            for (int q = 0; q < 6; q++) {
                UIRegister.UIRegisterPage p = Page<UIFormTestQBase>(r, content, crumbs, types[q], "RegisterTestQ" + (q + 1));
                UIFormTestQBase f = (UIFormTestQBase)p.form;
                f.questionKey = "test.q" + (q + 1) + ".title";
                f.answerScores = scores[q];
                // The answer keys are as many as the scores, so each answer has one score. For q =
                // 0 the keys are "test.q1.a1" to "test.q1.a4", scored 3, 2, 1, 0.
                f.answerKeys = new string[scores[q].Length];
                for (int a = 0; a < f.answerKeys.Length; a++) f.answerKeys[a] = "test.q" + (q + 1) + ".a" + (a + 1);
                pages.Add(p);
            }
            pages.Add(Page<UIFormTestResults>(r, content, crumbs, UIRegister.UIRegisterPageType.TEST_RESULTS, "RegisterTestResults"));
        }
        r.pages = pages.ToArray();
        // Each page's index is its position in the array. Breadcrumb i takes the fraction i/n to
        // (i+1)/n of the strip: with ten pages, page 2 spans 0.2 to 0.3, and the two park pages
        // take one half each.
        for (int i = 0; i < r.pages.Length; i++) {
            r.pages[i].index = i;
            RectTransform c = r.pages[i].breadCrumb.rectTransform;
            c.anchorMin = new Vector2((float)i / r.pages.Length, 0f);
            c.anchorMax = new Vector2((float)(i + 1) / r.pages.Length, 1f);
        }
        return root;
    }

    /// <summary>
    /// A page whose content is its form (all pages start active, so every form wakes up before
    /// UIRegister.Start builds and indexes them), and its breadcrumb.
    /// </summary>
    static UIRegister.UIRegisterPage Page<T>(UIRegister r, RectTransform content, GameObject crumbs, UIRegister.UIRegisterPageType type, string formName) where T : UIFormBase {
        UIRegister.UIRegisterPage p = new UIRegister.UIRegisterPage();
        p.pageType = type;
        GameObject form = UIBuild.Node(formName, content.transform);
        RectTransform fr = UIBuild.Rect(form);
        // The form uses the same layout as the scroll content: anchored across the top, with its
        // pivot at the top and zero starting size.
        fr.anchorMin = new Vector2(0f, 1f);
        fr.anchorMax = new Vector2(1f, 1f);
        fr.pivot = new Vector2(0.5f, 1f);
        fr.sizeDelta = Vector2.zero;
        // The generic type decides which form component this page gets.
        p.form = form.AddComponent<T>();
        p.contentPage = fr;
        // The breadcrumb is named from the page type, such as "Crumb_ID", and starts in the light
        // colour.
        p.breadCrumb = UIBuild.Image("Crumb_" + type, crumbs.transform, UIBuild.Light);
        return p;
    }
}
