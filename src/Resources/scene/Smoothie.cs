using UnityEngine;

/// <summary>
/// The smoothie's fruits, one prefab a SmoothieFruitName (activity/Smoothie/Ananas to Poire): a box
/// to tap as it falls.
/// </summary>
[ResourceBuilder("activity/Smoothie/Ananas")]
[ResourceBuilder("activity/Smoothie/Citron")]
[ResourceBuilder("activity/Smoothie/Figue")]
[ResourceBuilder("activity/Smoothie/Fraise")]
[ResourceBuilder("activity/Smoothie/FruitDuDragon")]
[ResourceBuilder("activity/Smoothie/Litchi")]
[ResourceBuilder("activity/Smoothie/Mangue")]
[ResourceBuilder("activity/Smoothie/Melon")]
[ResourceBuilder("activity/Smoothie/Pamplemousse")]
[ResourceBuilder("activity/Smoothie/Pasteque")]
[ResourceBuilder("activity/Smoothie/Poire")]
public static class SmoothiePrefabsBuilder
{
	public static GameObject Build(string path)
	{
		GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
		go.AddComponent<BoxCollider>().size = Vector3.one * 0.8f;
		return go;
	}
}
