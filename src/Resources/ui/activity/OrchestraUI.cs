using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The orchestra's overlay (ui/activity/OrchestraUI): its bonus text, gauge, the parent of the
/// note circles, and the solo button with its ring.
/// </summary>
[ResourceBuilder("ui/activity/OrchestraUI")]
public static class OrchestraUIBuilder {
    public static GameObject Build() {
        GameObject root = UIBuild.Node("OrchestraUI", null);
        UIBuild.Stretch(root);
        OrchestraUI ui = root.AddComponent<OrchestraUI>();
        ui.bonusText = UIBuild.Text("BonusText", root.transform, string.Empty, 64, TextAnchor.MiddleCenter, UIBuild.Light);
        UIBuild.Place(ui.bonusText.gameObject, 0.1f, 0.55f, 0.9f, 0.65f);
        UIBuild.Group(ui.bonusText.gameObject, 0f);

        ui.jauge = UIBuild.Slider("OrchestraJauge", root.transform);
        UIBuild.Place(ui.jauge.gameObject, 0.1f, 0.12f, 0.9f, 0.14f);
        ui.circleParent = UIBuild.Stretch(UIBuild.Node("Circles", root.transform));

        ui.SoloButton = UIBuild.Button("btn_solo", root.transform, "Solo");
        ui.SoloButtonRect = UIBuild.Place(ui.SoloButton.gameObject, 0.4f, 0.2f, 0.6f, 0.3f);
        ui.SoloButton.gameObject.AddComponent<CircleArcUI>().image = ui.SoloButton.GetComponent<Image>();
        return root;
    }
}
