using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the orchestra's songs on a sixteenth-note step clock at the song's bpm. A normal song is
/// built from the level that the activity time unlocks: a few of its rhythm patterns, baked with
/// the clips of a random melodic config. Each pattern entry k (of `steps`) lasts `subdivision`
/// steps and holds mesure[k]: the blob to play, or a negative value for a rest. A note's circle
/// lights noteTime seconds before its step and an input waiter stays open noteTime after it.
/// ForceSolo ends the song for a solo (ld.solos, soloDuration long), then normal songs go on.
/// OnSong fires when a song starts, OnPattern on each new pattern, OnStep on every step.
/// </summary>
public class MusicSequencePlayer : MonoBehaviour
{
	public delegate void SequenceEvent();
	public event SequenceEvent OnSong;
	public event SequenceEvent OnPattern;
	public event SequenceEvent OnStep;

	[HideInInspector] public OrchestraSong currentSong;
	/// <summary>The pattern playing now; its clips are the notes the blobs play.</summary>
	[HideInInspector] public BakedMusicPattern mp;
	[HideInInspector] public List<InputWaiterContainer> inputWaiters = new List<InputWaiterContainer>();
	/// <summary>While set (the held solo), the player plays each note itself.</summary>
	[HideInInspector] public bool autoPlayNotes;

	private struct Step
	{
		public int pattern;
		public int note;
	}

	private OrchestraBehaviour orchestra;
	private OrchestraLD ld;
	private Drarelin.GameController game;
	private readonly List<Step> steps = new List<Step>();
	private double stepLength;
	private double songTime;
	private int nextStep;
	private int nextHighlight;
	private int currentPattern = -1;
	private bool running;
	private bool soloForced;

	void Awake()
	{
		game = Drarelin.GameController.instance;
	}

	public void Init(OrchestraBehaviour o)
	{
		orchestra = o;
		ld = o.ld;
		running = true;
	}

	/// <summary>The number of blobs the current song uses: its highest note plus one.</summary>
	public int GetCurrentSongMaxNumNotes()
	{
		int max = -1;
		foreach (var s in steps)
		{
			if (s.note > max) { max = s.note; }
		}
		return max + 1;
	}

	/// <summary>Ends the current normal song; the solo starts on the next frame.</summary>
	public void ForceSolo()
	{
		if (currentSong != null && currentSong.type == OrchestraSong.SongType.SOLO) { return; }
		soloForced = true;
	}

	void Update()
	{
		if (!running || ld == null) { return; }
		if (game != null && game.freezGame) { return; }

		if (currentSong == null || soloForced || (nextStep >= steps.Count && songTime >= currentSong.duration))
		{
			bool solo = soloForced;
			soloForced = false;
			OrchestraSong song = solo ? BuildSoloSong() : BuildSong();
			if (song.patterns.Count == 0 && solo) { song = BuildSong(); }
			if (song.patterns.Count == 0)
			{
				Debug.LogWarning("[MusicSequencePlayer] the level has no patterns to play.");
				running = false;
				return;
			}
			StartSong(song);
			return;
		}

		songTime += Time.deltaTime;
		currentSong.time = System.Math.Max(0, songTime);

		double noteTime = ld.noteTime;
		while (nextHighlight < steps.Count && songTime >= nextHighlight * stepLength - noteTime)
		{
			int note = steps[nextHighlight].note;
			if (note >= 0) { Highlight(note, noteTime * 2); }
			nextHighlight++;
		}

		while (nextStep < steps.Count && songTime >= nextStep * stepLength)
		{
			Step s = steps[nextStep];
			nextStep++;
			if (s.pattern != currentPattern)
			{
				currentPattern = s.pattern;
				mp = currentSong.patterns[s.pattern];
				if (OnPattern != null) { OnPattern(); }
			}
			if (OnStep != null) { OnStep(); }
			if (autoPlayNotes && s.note >= 0 && mp.clips != null && s.note < mp.clips.Count && mp.clips[s.note] != null)
			{
				game.audioManager.PlaySound(mp.clips[s.note], SoundName.NOTE, SoundType.SFX, SoundPlayType.PARALLEL);
			}
		}

		// Waiters whose window has passed are missed notes.
		for (int i = inputWaiters.Count - 1; i >= 0; i--)
		{
			var iw = inputWaiters[i];
			iw.timeDistanceNormalized = iw.windowLength > 0 ? (float)((songTime - iw.startTime) / iw.windowLength) : 1f;
			if (iw.timeDistanceNormalized > 1f)
			{
				inputWaiters.RemoveAt(i);
			}
		}
	}

	private void Highlight(int note, double window)
	{
		orchestra.HighlightCircle(note, window);
		if (currentSong.type != OrchestraSong.SongType.NORMAL) { return; }
		var iw = new InputWaiterContainer();
		iw.stepValue = note;
		iw.startTime = songTime;
		iw.windowLength = window;
		if (orchestra.orchestraUI != null)
		{
			iw.circleArc = orchestra.orchestraUI.HighlightCircle(note, window);
		}
		inputWaiters.Add(iw);
	}

	private void StartSong(OrchestraSong song)
	{
		foreach (var iw in inputWaiters)
		{
			if (iw.circleArc != null) { Destroy(iw.circleArc.gameObject); }
		}
		inputWaiters.Clear();

		currentSong = song;
		steps.Clear();
		int blobCount = orchestra.orchestraScene != null && orchestra.orchestraScene.blobs != null ? orchestra.orchestraScene.blobs.Length : 0;
		for (int p = 0; p < song.patterns.Count; p++)
		{
			BakedMusicPattern pattern = song.patterns[p];
			int sub = Mathf.Max(1, pattern.subdivision);
			for (int k = 0; k < pattern.steps; k++)
			{
				int note = k < pattern.mesure.Count ? pattern.mesure[k] : -1;
				if (note >= blobCount) { note = -1; }
				for (int j = 0; j < sub; j++)
				{
					steps.Add(new Step { pattern = p, note = j == 0 ? note : -1 });
				}
			}
		}
		stepLength = MusicPattern.CalcStepLengthSeconds(null, song.bpm);
		song.duration = steps.Count * stepLength;
		song.time = 0;
		// The clock starts noteTime early so the first notes light up in time.
		songTime = -ld.noteTime;
		nextStep = 0;
		nextHighlight = 0;
		currentPattern = -1;
		mp = song.patterns.Count > 0 ? song.patterns[0] : null;

		if (OnSong != null) { OnSong(); }
	}

	private OrchestraSong BuildSong()
	{
		var song = new OrchestraSong();
		song.type = OrchestraSong.SongType.NORMAL;
		song.songLevel = ld.GetLevelDescriptionForDifficulty(orchestra.orchestraService != null ? orchestra.orchestraService.onAcitivityTime : 0f);

		List<MusicPattern> available = song.songLevel.associatedPatterns;
		if (available == null || available.Count == 0) { return song; }
		List<AudioClip> clips = RandomClips();

		// A few distinct rhythm patterns make up the song's material...
		var pool = new List<MusicPattern>(available);
		int abstractCount = Mathf.Clamp(Random.Range(ld.minNumAbstractPatterns, ld.maxNumAbstractPatterns + 1), 1, pool.Count);
		var chosen = new List<MusicPattern>();
		for (int i = 0; i < abstractCount; i++)
		{
			int idx = Random.Range(0, pool.Count);
			chosen.Add(pool[idx]);
			pool.RemoveAt(idx);
		}
		// ...and the song plays them in a random order.
		int count = Mathf.Max(1, Random.Range(ld.minPatternsPerSong, ld.maxPatternsPerSong + 1));
		for (int i = 0; i < count; i++)
		{
			song.patterns.Add(Bake(chosen[Random.Range(0, chosen.Count)], clips));
		}
		return song;
	}

	private OrchestraSong BuildSoloSong()
	{
		var song = new OrchestraSong();
		song.type = OrchestraSong.SongType.SOLO;
		song.songLevel = currentSong != null && currentSong.songLevel != null
			? currentSong.songLevel
			: ld.GetLevelDescriptionForDifficulty(orchestra.orchestraService != null ? orchestra.orchestraService.onAcitivityTime : 0f);
		if (ld.solos == null || ld.solos.Count == 0) { return song; }

		MusicPattern solo = ld.solos[Random.Range(0, ld.solos.Count)];
		List<AudioClip> clips = RandomClips();
		double patternSeconds = Mathf.Max(1, solo.steps) * Mathf.Max(1, solo.subdivision) * MusicPattern.CalcStepLengthSeconds(solo, song.bpm);
		// The solo pattern repeats until it fills soloDuration.
		int repeats = Mathf.Max(1, (int)System.Math.Ceiling(ld.soloDuration / patternSeconds));
		for (int i = 0; i < repeats; i++)
		{
			song.patterns.Add(Bake(solo, clips));
		}
		return song;
	}

	private List<AudioClip> RandomClips()
	{
		if (ld.songConfigs == null || ld.songConfigs.Count == 0) { return new List<AudioClip>(); }
		SongMelodicConfig config = ld.GetRandomSongConfig();
		return config.audioClips != null ? config.audioClips : new List<AudioClip>();
	}

	private static BakedMusicPattern Bake(MusicPattern pattern, List<AudioClip> clips)
	{
		var baked = new BakedMusicPattern();
		baked.FromMusicPattern(pattern);
		baked.clips.AddRange(clips);
		return baked;
	}

	void OnDestroy()
	{
		running = false;
		inputWaiters.Clear();
	}
}
