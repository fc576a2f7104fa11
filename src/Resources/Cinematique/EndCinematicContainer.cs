using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The end cinematic that StateEnd instantiates: its own canvas with the animation
/// (endCinematicScript.animatorContainer, hidden until the fade cover is on) and the fade cover.
/// </summary>
[ResourceBuilder("Cinematique/EndCinematicContainer")]
public static class EndCinematicContainerBuilder {
    public static GameObject Build() {
        GameObject root = UIBuild.Node("EndCinematicContainer", null);
        UIBuild.Rect(root).sizeDelta = new Vector2(Screen.width, Screen.height);
        root.AddComponent<Canvas>().sortingOrder = 20;
        endCinematicScript s = root.AddComponent<endCinematicScript>();

        GameObject anim = UIBuild.Node("EndCinematic", root.transform);
        UIBuild.Stretch(anim);
        anim.AddComponent<Animator>();
        s.onCinematiqueEndScript = anim.AddComponent<onCinematiqueEnd>();
        anim.AddComponent<EndCinematicClip>();
        s.animatorContainer = anim;
        anim.SetActive(false);

        Image cover = UIBuild.Image("FadeCover", root.transform, Color.black);
        UIBuild.Stretch(cover.gameObject);
        s.fadeImageGroup = UIBuild.Group(cover.gameObject, 0f);
        return root;
    }
}

/// <summary>
/// The end cinematic's clip: it plays from the moment it is shown, and its last frame's animation
/// event calls onCinematiqueEnd.onCinematiqueEndFunction.
/// </summary>
public class EndCinematicClip : MonoBehaviour {
    public float length = 12f;
    float time;

    void OnEnable() {
        time = 0f;
    }

    void Update() {
        if (time >= length) return;
        time += Time.deltaTime;
        if (time >= length) GetComponent<onCinematiqueEnd>().onCinematiqueEndFunction(0);
    }
}
