using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The credits that the menu opens (UIMenu.creditsContainer): its own canvas with a fade cover,
/// the credits panel (hidden until the cover is on) with the logo and a back button.
/// </summary>
[ResourceBuilder("ui/Credits")]
public static class CreditsBuilder {
    public static GameObject Build() {
        GameObject root = UIBuild.Node("Credits", null);
        UIBuild.Rect(root).sizeDelta = new Vector2(Screen.width, Screen.height);
        Canvas c = root.AddComponent<Canvas>();
        c.sortingOrder = 10;
        creditsContainerScript s = root.AddComponent<creditsContainerScript>();

        GameObject credits = UIBuild.Node("CreditsPanel", root.transform);
        UIBuild.Stretch(credits);
        credits.AddComponent<Image>().color = UIBuild.Dark;
        s.Credits = credits;
        s.drarelinLogo = Sprite.CreatePlaceholder("drarelin_logo");
        s.drarelinParkLogo = Sprite.CreatePlaceholder("drarelinpark_logo");
        s.logo = UIBuild.Image("Logo", credits.transform, Color.white);
        s.logo.sprite = s.drarelinLogo;
        UIBuild.Place(s.logo.gameObject, 0.2f, 0.6f, 0.8f, 0.85f);
        Text text = UIBuild.Text("CreditsText", credits.transform, "credits.text", 40, TextAnchor.UpperCenter, UIBuild.Light);
        text.gameObject.AddComponent<Drarelin.MarkedTranslatable>().key = "credits.text";
        UIBuild.Place(text.gameObject, 0.1f, 0.2f, 0.9f, 0.58f);
        s.BackBtn = UIBuild.Button("btn_back", credits.transform, "btn_back", 44);
        s.BackBtn.GetComponentInChildren<Text>().gameObject.AddComponent<Drarelin.MarkedTranslatable>().key = "btn_back";
        UIBuild.Place(s.BackBtn.gameObject, 0.3f, 0.05f, 0.7f, 0.13f);
        s.BackBtn.gameObject.AddComponent<CreditsBackClick>().credits = s;
        credits.SetActive(false);

        Image cover = UIBuild.Image("FadeCover", root.transform, Color.black);
        UIBuild.Stretch(cover.gameObject);
        s.fadeImageGroup = UIBuild.Group(cover.gameObject, 0f);
        return root;
    }
}

/// <summary>
/// The prefab's saved OnClick of the credits' back button (a copy keeps no runtime listener):
/// creditsContainerScript.OnBackBtn.
/// </summary>
public class CreditsBackClick : MonoBehaviour {
    public creditsContainerScript credits;

    void Awake() {
        GetComponent<Button>().onClick.AddListener(credits.OnBackBtn);
    }
}
