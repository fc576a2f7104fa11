using UnityEngine;

/// <summary>
/// The bubble above the cat (scene/ScenarioBubble) that offers a waiting story: "ScenarioBubble",
/// a world-space canvas with the bubble's text, and a hit box on the "ActivityHitBox" layer that
/// StateNavigate's tap finds.
/// </summary>
[ResourceBuilder("scene/ScenarioBubble")]
public static class ScenarioBubbleBuilder
{
	public static GameObject Build()
	{
		GameObject root = new GameObject("CatBubble");
		GameObject bubble = UIBuild.Node("ScenarioBubble", root.transform);
		bubble.transform.position = new Vector3(2f, 3.5f, -1f);
		bubble.layer = LayerMask.NameToLayer("ActivityHitBox");
		bubble.AddComponent<BoxCollider>().size = new Vector3(1.5f, 1.5f, 1.5f);
		bubble.AddComponent<Canvas>().renderMode = RenderMode.WorldSpace;
		ScenarioBubble scenario = bubble.AddComponent<ScenarioBubble>();
		scenario.group = bubble.AddComponent<CanvasGroup>();
		scenario.text = UIBuild.Mesh("ScenarioBubbleText", bubble.transform, " ", 1f);
		return root;
	}
}
