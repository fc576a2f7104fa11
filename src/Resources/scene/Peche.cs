using Drarelin;
using UnityEngine;

/// <summary>
/// The fishing spot's objects: the end of the line ("FishContainer") that holds the hooked catch.
/// The catches that PecheLD names are the prefabs activity/Peche/Botte, Canette, Poisson1 to 3
/// and PoissonDore.
/// </summary>
public static partial class MiniGames
{
	static partial void Peche(BaseActivityObject activityObject, ActivityManager manager)
	{
		PecheGameObject peche = (PecheGameObject)activityObject;
		peche.fishContainer = WorldNode("FishContainer", peche.transform, peche.transform.position + new Vector3(0f, 0.5f, 2f));
	}
}

[ResourceBuilder("activity/Peche/Botte")]
[ResourceBuilder("activity/Peche/Canette")]
[ResourceBuilder("activity/Peche/Poisson1")]
[ResourceBuilder("activity/Peche/Poisson2")]
[ResourceBuilder("activity/Peche/Poisson3")]
[ResourceBuilder("activity/Peche/PoissonDore")]
public static class PechePrefabsBuilder
{
	public static GameObject Build(string path)
	{
		GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
		go.AddComponent<MeshRenderer>();
		return go;
	}
}
