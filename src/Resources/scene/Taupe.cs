using UnityEngine;

/// <summary>
/// The mole's prefabs: the six holes ("Hole0" to "Hole5", two rows of three) that TaupeBehaviour
/// lays on its plane facing the camera, and the enemy and the ally that come up in them, each
/// with the box that a tap hits. TaupeBehaviour reads a mole's kind from its name.
/// </summary>
[ResourceBuilder("activity/Taupe/Holes")]
[ResourceBuilder("activity/Taupe/Enemy")]
[ResourceBuilder("activity/Taupe/Ally")]
public static class TaupePrefabsBuilder
{
	public static GameObject Build(string path)
	{
		GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
		if (go.name != "Holes")
		{
			go.AddComponent<BoxCollider>().size = Vector3.one * 0.8f;
			return go;
		}
		for (int i = 0; i < 6; i++)
		{
			GameObject hole = new GameObject("Hole" + i);
			hole.transform.SetParent(go.transform, false);
			hole.transform.localPosition = new Vector3(i % 3 - 1f, -1.2f * (i / 3), 0f);
		}
		return go;
	}
}
