/*
 * Builds the Login, Title and Menu screens in code. Build takes a resource path, keeps the text
 * after its last slash and calls one constructor per screen. Each constructor creates a stretched
 * root, adds that screen's controller component, and assigns the widgets it creates to the
 * controller's fields, so the controller starts with every reference wired. Field and MenuButton
 * build the repeated input and side-panel button layouts. Every localised label gets a
 * MarkedTranslatable whose key matches the text it was created with.
 */
using Drarelin;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// State UIs (UIManager.setState loads "ui/handlers/" + UIState): the login form, the title
/// screen and the main menu (side panel, craving button with its timer arc, coin counter).
/// </summary>
[ResourceBuilder("ui/handlers/Login")]
[ResourceBuilder("ui/handlers/Title")]
[ResourceBuilder("ui/handlers/Menu")]
public static class HandlerViewsBuilder {
    /// <summary>
    /// Only the last path segment is matched, so "ui/handlers/Menu" selects Menu. A path with no
    /// slash gives LastIndexOf -1, so the substring starts at 0 and the whole string is matched.
    /// Any unmatched name returns null to the caller.
    /// </summary>
    public static GameObject Build(string path) {
        string name = path.Substring(path.LastIndexOf('/') + 1);
        switch (name) {
            case "Login": return Login();
            case "Title": return Title();
            case "Menu": return Menu();
        }
        return null;
    }

    /// <summary>
    /// Stacks three bands inside the node: the label in the top 0.6–1 slice, the input field in
    /// 0.2–0.6 and the error text in the bottom 0.2. The red Outline is attached to the input field
    /// itself, and the error text starts empty. Both are stored on the element, along with the
    /// label and the input field.
    /// </summary>
    static UIElementInput Field(string name, Transform parent, string label, string hint) {
        GameObject go = UIBuild.Node(name, parent);
        UIElementInput e = go.AddComponent<UIElementInput>();
        e.name = name;
        e.label = UIBuild.Text("Label", go.transform, label, 38, TextAnchor.MiddleLeft, UIBuild.Light);
        UIBuild.Place(e.label.gameObject, 0f, 0.6f, 1f, 1f);
        e.inputField = UIBuild.Input("InputField", go.transform, hint);
        UIBuild.Place(e.inputField.gameObject, 0f, 0.2f, 1f, 0.6f);
        e.errorOutline = e.inputField.gameObject.AddComponent<Outline>();
        e.errorOutline.effectColor = Color.red;
        e.errorField = UIBuild.Text("Error", go.transform, string.Empty, 28, TextAnchor.UpperLeft, Color.red);
        UIBuild.Place(e.errorField.gameObject, 0f, 0f, 1f, 0.2f);
        return e;
    }

    static GameObject Login() {
        GameObject root = UIBuild.Node("Login", null);
        UIBuild.Stretch(root);
        UILogin l = root.AddComponent<UILogin>();
        GameObject panel = UIBuild.Node("ConnectPanel", root.transform);
        UIBuild.Place(panel, 0.08f, 0.2f, 0.92f, 0.8f);
        panel.AddComponent<Image>().color = UIBuild.Dark;
        l.connectPanel = panel;
        // The title text starts as the key string itself, and the same string becomes its
        // MarkedTranslatable key. The connect and signup labels below follow the same pattern.
        Text title = UIBuild.Text("LoginTitle", panel.transform, "login.title", 56, TextAnchor.MiddleCenter, UIBuild.Light);
        title.gameObject.AddComponent<MarkedTranslatable>().key = "login.title";
        UIBuild.Place(title.gameObject, 0f, 0.85f, 1f, 1f);
        // The username and password fields fill 0.6–0.82 and 0.36–0.58 of the panel's height, with
        // a 0.02 gap between them. Connect and signup sit lower, at 0.2–0.32 and 0.04–0.16.
        l.username = Field("username", panel.transform, "login.username", "login.username.hint");
        UIBuild.Place(l.username.gameObject, 0.05f, 0.6f, 0.95f, 0.82f);
        l.password = Field("password", panel.transform, "login.password", "login.password.hint");
        UIBuild.Place(l.password.gameObject, 0.05f, 0.36f, 0.95f, 0.58f);
        l.connectButton = UIBuild.Button("btn_connect", panel.transform, "login.connect", 44);
        l.connectButton.GetComponentInChildren<Text>().gameObject.AddComponent<MarkedTranslatable>().key = "login.connect";
        UIBuild.Place(l.connectButton.gameObject, 0.15f, 0.2f, 0.85f, 0.32f);
        l.signupButton = UIBuild.Button("btn_signup", panel.transform, "login.signup", 40);
        l.signupButton.GetComponentInChildren<Text>().gameObject.AddComponent<MarkedTranslatable>().key = "login.signup";
        UIBuild.Place(l.signupButton.gameObject, 0.15f, 0.04f, 0.85f, 0.16f);
        return root;
    }

    static GameObject Title() {
        GameObject root = UIBuild.Node("Title", null);
        UIBuild.Stretch(root);
        UIHome h = root.AddComponent<UIHome>();
        Image logo = UIBuild.Image("TitleLogo", root.transform, Color.white, "title_logo");
        UIBuild.Place(logo.gameObject, 0.15f, 0.55f, 0.85f, 0.85f);
        h.playButton = UIBuild.Button("btn_play", root.transform, "btn_play", 56);
        h.playButton.GetComponentInChildren<Text>().gameObject.AddComponent<MarkedTranslatable>().key = "btn_play";
        UIBuild.Place(h.playButton.gameObject, 0.25f, 0.2f, 0.75f, 0.3f);
        return root;
    }

    /// <summary>
    /// Each row moves down 0.09 from a top band of 0.7–0.78. Row 0 spans 0.7–0.78 and row 7 spans
    /// 0.07–0.15, so each box is 0.08 tall with a 0.01 gap. The label starts as the key, and the
    /// same key goes on its MarkedTranslatable.
    /// </summary>
    static Button MenuButton(string name, Transform parent, int row, string key) {
        Button b = UIBuild.Button(name, parent, key, 44);
        b.GetComponentInChildren<Text>().gameObject.AddComponent<MarkedTranslatable>().key = key;
        UIBuild.Place(b.gameObject, 0.1f, 0.7f - row * 0.09f, 0.9f, 0.78f - row * 0.09f);
        return b;
    }

    static GameObject Menu() {
        GameObject root = UIBuild.Node("Menu", null);
        UIBuild.Stretch(root);
        UIMenu m = root.AddComponent<UIMenu>();

        // coin counter at the top
        m.coinCount = UIBuild.Text("CoinCount", root.transform, "0$", 56, TextAnchor.MiddleCenter, UIBuild.Light);
        UIBuild.Place(m.coinCount.gameObject, 0.2f, 0.93f, 0.8f, 0.99f);
        m.coinRateText = UIBuild.Text("CoinRate", root.transform, string.Empty, 36, TextAnchor.MiddleCenter, UIBuild.Light);
        UIBuild.Place(m.coinRateText.gameObject, 0.2f, 0.89f, 0.8f, 0.93f);

        // menu button, top right
        m.menuBtn = UIBuild.Button("btn_menu", root.transform);
        UIBuild.Place(m.menuBtn.gameObject, 0.86f, 0.93f, 0.98f, 0.99f);
        // Both sprites are kept on UIMenu, and the icon starts on the OFF sprite. This matches the
        // side panel, which is built in its closed position below.
        m.menuON = Sprite.CreatePlaceholder("menu_on");
        m.menuOFF = Sprite.CreatePlaceholder("menu_off");
        m.menuIcon = UIBuild.Image("MenuIcon", m.menuBtn.transform, Color.white);
        m.menuIcon.sprite = m.menuOFF;
        UIBuild.Stretch(m.menuIcon.gameObject);

        // craving button with its timer arc, bottom centre
        m.craquageButton = UIBuild.Button("btn_craquage", root.transform);
        UIBuild.Place(m.craquageButton.gameObject, 0.3f, 0.02f, 0.7f, 0.14f);
        m.spriteBtnCraquage1 = Sprite.CreatePlaceholder("btn_craquage1");
        m.spriteBtnCraquage2 = Sprite.CreatePlaceholder("btn_craquage2");
        m.spriteBtnCraquage3 = Sprite.CreatePlaceholder("btn_craquage3");
        // The button starts on the first of the three craving sprites. Its label gets a
        // MarkedTranslatable with no key set and empty text.
        m.craquageButton.image.sprite = m.spriteBtnCraquage1;
        m.craquageButtonLabel = UIBuild.Mesh("CraquageLabel", m.craquageButton.transform, string.Empty, 60f);
        m.craquageButtonLabel.gameObject.AddComponent<MarkedTranslatable>();
        UIBuild.Stretch(m.craquageButtonLabel.gameObject);
        Image arc = UIBuild.Image("CraquageTimer", m.craquageButton.transform, Color.white);
        UIBuild.Stretch(arc.gameObject);
        arc.type = Image.Type.Filled;
        arc.fillMethod = Image.FillMethod.Radial360;
        // The arc is stretched over the button as its child. Turning off raycastTarget stops it
        // from catching touches meant for the button underneath.
        arc.raycastTarget = false;
        m.bigButtonTimer = arc.gameObject.AddComponent<CircleArcUI>();
        m.bigButtonTimer.image = arc;
        // The gradient runs between two fully opaque colour keys at 0 and 1 and is stored on
        // UIMenu. The arc itself is not tinted here.
        m.timerColors = new Gradient();
        m.timerColors.SetKeys(
            new GradientColorKey[] { new GradientColorKey(new Color32(93, 202, 232, 255), 0f), new GradientColorKey(new Color32(240, 90, 60, 255), 1f) },
            new GradientAlphaKey[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) });

        // side panel: closed at x = 0 just right of the screen, open at -width
        GameObject panel = UIBuild.Node("MenuPanel", root.transform);
        RectTransform pr = UIBuild.Rect(panel);
        // Anchors at x = 1 pin the panel to the right edge at full height. Pivot x = 0 puts the
        // panel's left edge on that anchor, so with anchoredPosition zero the 700-wide panel lies
        // entirely past the right edge.
        pr.anchorMin = new Vector2(1f, 0f);
        pr.anchorMax = new Vector2(1f, 1f);
        pr.pivot = new Vector2(0f, 0.5f);
        pr.sizeDelta = new Vector2(700f, 0f);
        pr.anchoredPosition = Vector2.zero;
        panel.AddComponent<Image>().color = UIBuild.Dark;
        m.menuPanel = pr;
        GameObject profile = UIBuild.Node("ImageProfil", panel.transform);
        // The RectTransform returned by Place is kept as imageProfileRect. The profile image is a
        // stretched child of that node.
        m.imageProfileRect = UIBuild.Place(profile, 0.3f, 0.8f, 0.7f, 0.95f);
        Image patch = UIBuild.Image("ImageProfilPatch", profile.transform, Color.white, "profil_cat_head");
        UIBuild.Stretch(patch.gameObject);
        m.btnProfil = MenuButton("btn_profil", panel.transform, 0, "menu.profil");
        m.btnSuccess = MenuButton("btn_success", panel.transform, 1, "menu.success");
        m.btnProgress = MenuButton("btn_progress", panel.transform, 2, "menu.progress");
        m.btnFriends = MenuButton("btn_friends", panel.transform, 3, "menu.friends");
        m.btnSettings = MenuButton("btn_settings", panel.transform, 4, "menu.settings");
        m.btnCredits = MenuButton("btn_credits", panel.transform, 5, "menu.credits");
        m.btnDisconnect = MenuButton("btn_disconnect", panel.transform, 6, "menu.disconnect");
        m.btnHelp = MenuButton("btn_tuto", panel.transform, 7, "menu.help");

        // Resources.Load returns the Credits prefab asset without instantiating it, or null if no
        // such resource exists. Only the reference is stored.
        m.creditsContainer = Resources.Load<GameObject>("ui/Credits");
        return root;
    }
}
