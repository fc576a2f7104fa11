/*
 * Builds the profile screen body as a GameObject tree under a row root that carries a
 * UIProfileBody component, and fills that component's fields with the images and texts it creates.
 * Each element is positioned by four fractions of the root passed to UIBuild.Place. The head, name
 * and coin line sit in the upper part. Stat builds one stat row per call, returns its icon and
 * hands back the label and count texts through out parameters, so one line fills three fields.
 */
using Drarelin;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The profile screen's body: cat head (catHeadPatch, tinted by UIProfile), name, coins, and the
/// four stat rows (icon, label, count) for victories, relapses, successes and friends.
/// </summary>
[ResourceBuilder("ui/screen_bodies/ProfileBody")]
public static class ProfileBodyBuilder {
    public static GameObject Build() {
        GameObject root = UIBuild.Row("ProfileBody", 900f);
        UIProfileBody b = root.AddComponent<UIProfileBody>();
        Image head = UIBuild.Image("catHeadPatch", root.transform, Color.white, "profil_cat_head");
        UIBuild.Place(head.gameObject, 0.35f, 0.72f, 0.65f, 1f);
        b.profileName = UIBuild.Text("ProfileName", root.transform, string.Empty, 56, TextAnchor.MiddleCenter, UIBuild.Light);
        UIBuild.Place(b.profileName.gameObject, 0f, 0.63f, 1f, 0.72f);
        b.coinText = UIBuild.Text("Coins", root.transform, string.Empty, 48, TextAnchor.MiddleCenter, UIBuild.Light);
        UIBuild.Place(b.coinText.gameObject, 0f, 0.55f, 1f, 0.63f);
        // Rows 0 to 3 are stacked downward in this order, so changing a row number moves that
        // stat's whole line.
        b.victoryIcon = Stat(root, 0, "victory", "profile.victories", out b.victoryText, out b.victoryCountText);
        b.craquageIcon = Stat(root, 1, "craquage", "profile.craquages", out b.craquageText, out b.craquageCountText);
        b.successIcon = Stat(root, 2, "success", "profile.successes", out b.successText, out b.successCountText);
        b.friendsIcon = Stat(root, 3, "friends", "profile.friends", out b.friendsText, out b.friendsCountText);
        return root;
    }

    static Image Stat(GameObject root, int row, string name, string key, out Text label, out Text count) {
        // Each row is 0.11 high and rows are 0.13 apart, leaving a 0.02 gap: row 0 spans 0.41 to
        // 0.52 and row 3 spans 0.02 to 0.13, just above the root's bottom edge.
        float top = 0.52f - row * 0.13f;
        // The sprite name is built from the row name, so "victory" asks for
        // "profil_victory_picto".
        Image icon = UIBuild.Image(name + "Icon", root.transform, Color.white, "profil_" + name + "_picto");
        UIBuild.Place(icon.gameObject, 0.05f, top - 0.11f, 0.15f, top);
        // The label's text starts as the key itself, and the same key is also stored on a
        // MarkedTranslatable component.
        label = UIBuild.Text(name + "Text", root.transform, key, 40, TextAnchor.MiddleLeft, UIBuild.Light);
        label.gameObject.AddComponent<MarkedTranslatable>().key = key;
        UIBuild.Place(label.gameObject, 0.18f, top - 0.11f, 0.7f, top);
        // The count text starts empty; nothing in this builder fills it.
        count = UIBuild.Text(name + "Count", root.transform, string.Empty, 40, TextAnchor.MiddleLeft, UIBuild.Light);
        UIBuild.Place(count.gameObject, 0.72f, top - 0.11f, 0.95f, top);
        return icon;
    }
}
