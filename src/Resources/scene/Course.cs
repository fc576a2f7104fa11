using Drarelin;
using UnityEngine;

/// <summary>
/// The run's objects: the four butterflies (activity/Course/Papillon1 to 4, common to
/// extraordinary) that RunBehaviour copies onto its plane, with the box that a held touch catches,
/// and the sparkles and big gain text of a catch.
/// </summary>
public static partial class MiniGames
{
	static partial void Course(BaseActivityObject activityObject, ActivityManager manager)
	{
		CourseGameObject course = (CourseGameObject)activityObject;
		course.butterflyPrefab1 = Resources.Load<GameObject>("activity/Course/Papillon1");
		course.butterflyPrefab2 = Resources.Load<GameObject>("activity/Course/Papillon2");
		course.butterflyPrefab3 = Resources.Load<GameObject>("activity/Course/Papillon3");
		course.butterflyPrefab4 = Resources.Load<GameObject>("activity/Course/Papillon4");
		manager.sharedProperties.sparkles = Resources.Load<GameObject>("activity/Course/Sparkles");
		manager.sharedProperties.bigHitText = Resources.Load<GameObject>("ui/activity/BigHitText");
	}
}

[ResourceBuilder("activity/Course/Papillon1")]
[ResourceBuilder("activity/Course/Papillon2")]
[ResourceBuilder("activity/Course/Papillon3")]
[ResourceBuilder("activity/Course/Papillon4")]
[ResourceBuilder("activity/Course/Sparkles")]
public static class CoursePrefabsBuilder
{
	public static GameObject Build(string path)
	{
		GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
		if (go.name.StartsWith("Papillon")) { go.AddComponent<BoxCollider>().size = new Vector3(0.6f, 0.6f, 0.1f); }
		return go;
	}
}
