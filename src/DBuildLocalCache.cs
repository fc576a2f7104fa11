/*
 * A ScriptableObject asset holding a game type, a base data string and a timestamp that defaults
 * to -1, plus a helper for its load path.
 */
using UnityEngine;

[System.Serializable]
public class DBuildLocalCache : ScriptableObject {
	public static string resourcePath = "Assets/Resources/scheduler/";
	public Drarelin.GameType gameType;
	public string baseGameData;	
	public long lastUpdateTimestamp = -1;	


	public static string GetPath(Drarelin.GameType gt) {
		// Dropping the Assets/Resources/ prefix gives a path relative to the Resources folder: a
		// game type named X yields scheduler/X/NewDBuildLocalCache.
		return resourcePath.Replace("Assets/Resources/", string.Empty) + gt.ToString() + "/NewDBuildLocalCache";
	}
}
