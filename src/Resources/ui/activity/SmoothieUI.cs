/*
 * Builds the smoothie overlay: a stretched root with SmoothieUI, a large price text, and a
 * read-only gauge in a thin band near the bottom.
 */
using Drarelin;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The smoothie's overlay (ui/activity/SmoothieUI): the cycle's gain and the smoothie's gauge.
/// </summary>
[ResourceBuilder("ui/activity/SmoothieUI")]
public static class SmoothieUIBuilder {
    public static GameObject Build() {
        GameObject root = UIBuild.Node("SmoothieUI", null);
        UIBuild.Stretch(root);
        SmoothieUI ui = root.AddComponent<SmoothieUI>();
        ui.priceText = UIBuild.Text("PriceText", root.transform, string.Empty, 64, TextAnchor.MiddleCenter, UIBuild.Light);
        UIBuild.Place(ui.priceText.gameObject, 0.1f, 0.55f, 0.9f, 0.65f);
        ui.progress = UIBuild.Slider("SmoothieJauge", root.transform);
        ui.progress.interactable = false;
        // The gauge is only 2% of the height (12–14%). Its RectTransform is kept in progressRect.
        ui.progressRect = UIBuild.Place(ui.progress.gameObject, 0.1f, 0.12f, 0.9f, 0.14f);
        return root;
    }
}
