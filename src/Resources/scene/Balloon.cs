using Drarelin;
using UnityEngine;

/// <summary>
/// The balloon's objects: its basket, its 3-unit trigger box that takes the coins and letters,
/// and the sky view ("MongolfiereSky", the manager's customMapView) that BalloonBehaviour jumps to
/// once the balloon has risen, looking down the view its side scroller's plane faces. The coins,
/// letters and clouds that BalloonLD names are the prefabs activity/Mongolfiere/PIECE,
/// Lettre_S to Lettre_N and Nuage.
/// </summary>
public static partial class MiniGames
{
	static partial void Balloon(BaseActivityObject activityObject, ActivityManager manager)
	{
		MontgolfiereGameObject balloon = (MontgolfiereGameObject)activityObject;
		balloon.basketBase = new GameObject("BasketBase");
		balloon.basketBase.transform.SetParent(balloon.transform, false);
		balloon.basketBase.transform.localPosition = Vector3.down * 1.5f;
		Bounds box = new Bounds(Vector3.zero, Vector3.one * 3f);
		balloon.gameObject.AddComponent<MeshFilter>().sharedMesh = new Mesh { bounds = box };
		BoxCollider trigger = balloon.gameObject.AddComponent<BoxCollider>();
		trigger.size = box.size;
		trigger.isTrigger = true;

		GameObject sky = new GameObject("MongolfiereSky");
		sky.transform.SetParent(manager.transform, false);
		sky.transform.position = balloon.transform.position + new Vector3(0f, 50f, -25f);
		sky.AddComponent<Camera>().enabled = false;
		manager.customMapView = sky.AddComponent<MapView>();
		manager.customMapView.cameraPOV.target = sky.transform.position + Quaternion.Euler(64.08f, -1.94f, -10.23f) * Vector3.forward * 25f;
	}
}

[ResourceBuilder("activity/Mongolfiere/PIECE")]
[ResourceBuilder("activity/Mongolfiere/Lettre_S")]
[ResourceBuilder("activity/Mongolfiere/Lettre_M")]
[ResourceBuilder("activity/Mongolfiere/Lettre_O")]
[ResourceBuilder("activity/Mongolfiere/Lettre_K")]
[ResourceBuilder("activity/Mongolfiere/Lettre_I")]
[ResourceBuilder("activity/Mongolfiere/Lettre_T")]
[ResourceBuilder("activity/Mongolfiere/Lettre_E")]
[ResourceBuilder("activity/Mongolfiere/Lettre_N")]
[ResourceBuilder("activity/Mongolfiere/Nuage")]
public static class BalloonPrefabsBuilder
{
	public static GameObject Build(string path)
	{
		GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
		if (go.name != "Nuage")
		{
			BoxCollider c = go.AddComponent<BoxCollider>();
			c.size = Vector3.one * 1.2f;
			c.isTrigger = true;
		}
		return go;
	}
}
