using Drarelin;
using UnityEngine;

/// <summary>
/// The orchestra's stage, away from the island: six singing blobs ("Blob0" to "Blob5") in a half
/// ring and the soloist "Blob6" in front, each with its tapped body ("Body": renderer and box) and
/// the point its water drops fall from; the water drop prefab (activity/Orchestra/WaterDrop); and
/// the view ("OrchestraView", the manager's customMapView) facing the stage.
/// </summary>
public static partial class MiniGames
{
	static readonly Color[] blobColors =
	{
		new Color(0.95f, 0.35f, 0.35f), new Color(0.95f, 0.65f, 0.25f), new Color(0.95f, 0.9f, 0.3f),
		new Color(0.4f, 0.85f, 0.4f), new Color(0.3f, 0.6f, 0.95f), new Color(0.6f, 0.4f, 0.9f), new Color(1f, 1f, 1f),
	};

	static partial void Orchestra(BaseActivityObject activityObject, ActivityManager manager)
	{
		OrchestraScene scene = (OrchestraScene)activityObject;
		Vector3 stage = scene.transform.position + new Vector3(0f, 0f, 300f);
		scene.blobs = new OrchestraBlob[blobColors.Length];
		for (int i = 0; i < scene.blobs.Length; i++)
		{
			float a = (180f - i * 36f) * Mathf.Deg2Rad;
			Vector3 at = i < 6 ? stage + new Vector3(Mathf.Cos(a) * 2.2f, 0f, Mathf.Sin(a) * 2.2f + 1f) : stage + Vector3.back * 0.5f;
			OrchestraBlob blob = WorldNode("Blob" + i, scene.transform, at).AddComponent<OrchestraBlob>();
			GameObject body = WorldNode("Body", blob.transform, at);
			blob.mat = body.AddComponent<MeshRenderer>();
			blob.mat.sharedMaterial = new Material(Shader.Find("Blob"));
			body.AddComponent<BoxCollider>().size = Vector3.one;
			blob.originalColor = blobColors[i];
			blob.waterDropSpawnPoints = WorldNode("DropSpawn", blob.transform, at + Vector3.up * 2f).transform;
			scene.blobs[i] = blob;
		}
		scene.waterDropPrefab = Resources.Load<GameObject>("activity/Orchestra/WaterDrop");
		manager.customMapView = WorldView("OrchestraView", manager.transform, stage + new Vector3(0f, 4f, -7f), stage + Vector3.forward);
	}
}

[ResourceBuilder("activity/Orchestra/WaterDrop")]
public static class OrchestraWaterDropBuilder
{
	public static GameObject Build()
	{
		GameObject go = new GameObject("WaterDrop");
		go.AddComponent<SpriteRenderer>();
		go.AddComponent<DropMovement>();
		return go;
	}
}
