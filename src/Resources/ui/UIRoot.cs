/*
 * Builds the scene's overlay canvas and assigns the layers of its UIManager. Later siblings draw
 * over earlier ones, so the order of creation is the draw order. From back to front: the
 * background, the free and boxing canvases, the handler, activity panel and screen layers, the
 * popups, the message banner, the white fade and finally the splash screen. Each layer is a
 * stretched node whose RectTransform, Canvas or manager is stored on UIManager.
 */
using Drarelin;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene's UI canvas with its UIManager wired: layers from back to front are the background,
/// the activity canvases, the state UI, the activity card, screens, popups, message banners, the
/// splash screen and the white fade. The scene builder instantiates it and points
/// GameController.uiManager at its UIManager.
/// </summary>
[ResourceBuilder("ui/UIRoot")]
public static class UIRootBuilder {
    public static GameObject Build() {
        GameObject root = UIBuild.Node("UIRoot", null);
        RectTransform rr = UIBuild.Rect(root);
        // The root is sized to the screen at build time and rendered as a screen-space overlay
        // canvas.
        rr.sizeDelta = new Vector2(Screen.width, Screen.height);
        Canvas canvas = root.AddComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceOverlay;
        UIManager ui = root.AddComponent<UIManager>();

        // The background starts inactive.
        Image bg = UIBuild.Image("Background", root.transform, UIBuild.Light, "ui_background");
        UIBuild.Stretch(bg.gameObject);
        bg.gameObject.SetActive(false);
        ui.background = bg.gameObject;

        GameObject free = UIBuild.Node("FreeCanvas", root.transform);
        UIBuild.Stretch(free);
        // FreeCanvas is a nested Canvas, but UIManager keeps its RectTransform rather than the
        // Canvas.
        free.AddComponent<Canvas>();
        ui.freeCanvas = UIBuild.Rect(free);

        GameObject boxe = UIBuild.Node("BoxeUICanvas", root.transform);
        UIBuild.Stretch(boxe);
        // The boxing canvas, unlike FreeCanvas, is stored as the Canvas component itself.
        ui.boxeUICanvas = boxe.AddComponent<Canvas>();
        UIBuild.Group(boxe).blocksRaycasts = false; // the punches land through the notes and their zone

        // These three layers are plain stretched nodes with no Canvas or graphic, created back to
        // front.
        ui.handlerCanvas = Layer("Handlers", root);
        ui.activityPanelCanvas = Layer("ActivityPanel", root);
        ui.screenCanvas = Layer("Screens", root);

        GameObject popups = UIBuild.Node("Popups", root.transform);
        UIBuild.Stretch(popups);
        ui.popupManager = popups.AddComponent<UIPopupManager>();
        ui.popupManager.group = UIBuild.Group(popups);

        ui.messageManager = Messages(root);
        // The whiteout is a full-screen white image at alpha 0 that neither receives nor blocks
        // raycasts. It can therefore fade in over everything beneath it without catching touches.
        Image white = UIBuild.Image("Whiteout", root.transform, Color.white);
        UIBuild.Stretch(white.gameObject);
        white.raycastTarget = false;
        ui.whiteout = UIBuild.Group(white.gameObject, 0f);
        ui.whiteout.interactable = false;
        ui.whiteout.blocksRaycasts = false;

        // the splash screen covers even the white fade
        ui.splashscreen = Splash(root);


        // logos named after the activities, in ActivityName order
        string[] activities = new string[] { "Course", "Boxe", "Nage", "Peche", "Mongolfiere", "Taupe", "Yoga", "Smoothie" };
        // Both arrays come from the same name list, so index i of ActivityColored and index i of
        // ActivityBroken belong to the same activity.
        ui.ActivityColored = UIBuild.Sprites(activities);
        ui.ActivityBroken = UIBuild.Sprites(activities);
        return root;
    }

    static RectTransform Layer(string name, GameObject root) {
        GameObject go = UIBuild.Node(name, root.transform);
        return UIBuild.Stretch(go);
    }

    static UIMessageManager Messages(GameObject root) {
        // The message strip covers the top 15% of the screen. The banner is a button filling it,
        // with the title in its top half and the message in its bottom half.
        GameObject go = UIBuild.Node("Messages", root.transform);
        UIBuild.Place(go, 0f, 0.85f, 1f, 1f);
        UIMessageManager mm = go.AddComponent<UIMessageManager>();
        Button banner = UIBuild.Button("MessageBanner", go.transform);
        UIBuild.Stretch(banner.gameObject);
        mm.banner = banner.gameObject;
        mm.bannerButton = banner;
        mm.title = UIBuild.Text("MessageTitle", banner.transform, string.Empty, 40, TextAnchor.MiddleLeft);
        UIBuild.Place(mm.title.gameObject, 0.05f, 0.5f, 0.95f, 1f);
        mm.message = UIBuild.Text("MessageText", banner.transform, string.Empty, 34, TextAnchor.UpperLeft);
        UIBuild.Place(mm.message.gameObject, 0.05f, 0f, 0.95f, 0.5f);
        return mm;
    }

    static UISplashScreen Splash(GameObject root) {
        // UISplashScreen sits on the splash background image, with the logo and the text as its
        // children.
        Image bg = UIBuild.Image("Splashscreen", root.transform, UIBuild.Light, "splash_background");
        UIBuild.Stretch(bg.gameObject);
        UISplashScreen splash = bg.gameObject.AddComponent<UISplashScreen>();
        splash.logo = UIBuild.Image("Logo", bg.transform, Color.white, "splash_logo");
        UIBuild.Place(splash.logo.gameObject, 0.2f, 0.45f, 0.8f, 0.75f);
        splash.text = UIBuild.Text("SplashText", bg.transform, string.Empty, 48, TextAnchor.MiddleCenter);
        UIBuild.Place(splash.text.gameObject, 0.1f, 0.2f, 0.9f, 0.3f);
        return splash;
    }
}
