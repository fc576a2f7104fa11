/*
 * Holds a pattern's name, timing values and audio clips, and copies timing data from another
 * IMusicPattern.
 */
using System.Collections.Generic;
using UnityEngine;

public class BakedMusicPattern : IMusicPattern
{
	public string name;
	public List<AudioClip> clips = new List<AudioClip>();

	public int subdivision { get; set; }
	public int steps { get; set; }
	public List<int> mesure { get; set; }

	public BakedMusicPattern()
	{
		this.mesure = new List<int>();
	}

	public string GetName ()
	{
		return this.name;
	}

	public void FromMusicPattern (IMusicPattern mp)
	{
		this.name = mp.GetName();
		// Clearing first makes repeated copies replace the measure list instead of appending;
		// clips are never touched here.
		this.mesure.Clear();
		this.mesure.AddRange(mp.mesure);
		this.steps = mp.steps;
		this.subdivision = mp.subdivision;
	}
}
