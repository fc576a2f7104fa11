using System.Collections.Generic;

/// <summary>
/// A song of the orchestra activity: baked patterns played one after the other at the level's
/// bpm. A SOLO song is the long solo that a full gauge starts.
/// </summary>
public class OrchestraSong
{
	public enum SongType
	{
		NORMAL,
		SOLO
	}

	public SongType type;
	public OrchestraLevelDescription songLevel;
	public List<BakedMusicPattern> patterns = new List<BakedMusicPattern>();

	/// <summary>Length in seconds, and seconds played so far.</summary>
	public double duration;
	public double time;

	public float normalizedTime
	{
		get { return duration > 0 ? (float)System.Math.Min(1.0, System.Math.Max(0.0, time / duration)) : 0f; }
	}

	public double bpm
	{
		get { return songLevel != null && songLevel.bpm > 0 ? songLevel.bpm : 60; }
	}
}
