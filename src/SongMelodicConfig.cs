/*
 * Asset holding a list of audio clips, with its Resources folder path in relPath.
 */
using UnityEngine;
using UnityEngine.Events ;
using System.Collections.Generic ;

[System.Serializable]
public class SongMelodicConfig: ScriptableObject
{
	public List<AudioClip> audioClips;
	public static string relPath = "Assets/Resources/activity/Orchestra/Song/" ;
}
