using Drarelin;
using UnityEngine;

/// <summary>
/// The yoga world, hidden under the yoga object until the activity runs: the sky, the balancing
/// cat (its body, its halo sprite, its animator), the divine shine and the halo. The manager's
/// customMapView ("YogaView") faces the cat; customMapView2 ("YogaSkyView") looks up to the sky
/// for the divine phase.
/// </summary>
public static partial class MiniGames
{
	static partial void Yoga(BaseActivityObject activityObject, ActivityManager manager)
	{
		YogaGameObject yoga = (YogaGameObject)activityObject;
		Vector3 at = yoga.transform.position + new Vector3(0f, 0f, 200f);
		yoga.world = WorldNode("YogaWorld", yoga.transform, at);

		yoga.sky = WorldNode("YogaSky", yoga.world.transform, at + new Vector3(0f, 20f, 30f)).AddComponent<YogaSky>();
		yoga.sky.skyRenderer = yoga.sky.gameObject.AddComponent<MeshRenderer>();
		yoga.sky.skyRenderer.sharedMaterial = new Material(Shader.Find("Unlit/Color"));
		yoga.sky.calmColor = new Color(0.55f, 0.75f, 0.95f);
		yoga.sky.intenseColor = new Color(0.95f, 0.55f, 0.85f);

		yoga.cat = WorldNode("YogaCat", yoga.world.transform, at).AddComponent<YogaCat>();
		yoga.cat.cat = WorldNode("CatBody", yoga.cat.transform, at).transform;
		yoga.cat.animator = yoga.cat.cat.gameObject.AddComponent<Animator>();
		yoga.cat.catHaloSprite = WorldNode("CatHalo", yoga.cat.cat, at + Vector3.up * 2f).AddComponent<SpriteRenderer>();
		yoga.shine = WorldNode("Shine", yoga.world.transform, at).transform;
		yoga.halo = WorldNode("Halo", yoga.world.transform, at + Vector3.up * 2f).transform;
		yoga.world.SetActive(false);

		manager.customMapView = WorldView("YogaView", manager.transform, at + new Vector3(0f, 1.5f, -6f), at + Vector3.up * 1.5f);
		manager.customMapView2 = WorldView("YogaSkyView", manager.transform, at + new Vector3(0f, 1.5f, -6f), at + new Vector3(0f, 20f, 30f));
	}

	static GameObject WorldNode(string name, Transform parent, Vector3 position)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		go.transform.position = position;
		return go;
	}

	/// <summary>A placeholder camera that MapView turns into a point of view looking at target.</summary>
	static MapView WorldView(string name, Transform parent, Vector3 position, Vector3 target)
	{
		GameObject go = WorldNode(name, parent, position);
		go.AddComponent<Camera>().enabled = false;
		MapView view = go.AddComponent<MapView>();
		view.cameraPOV.target = target;
		return view;
	}
}
