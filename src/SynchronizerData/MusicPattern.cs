/*
 * Stores a music pattern asset (subdivision, steps and a mesure list) and converts between
 * seconds, samples at a fixed 44100 rate, and step lengths from a bpm. BeatDecimalValues is a
 * beat-length table indexed by BeatValue. SGPlayer reads the DSP clock into currentSample every
 * frame, and its coroutines compare against it to play a click track plus random bass and melody
 * notes from a scale. Each coroutine moves its next target forward by one period after firing.
 */
using UnityEngine;
using UnityEngine.Serialization;
using System.Collections;
using System.Collections.Generic;

public class MusicPattern : ScriptableObject, IMusicPattern {
    /// <summary>
    /// FormerlySerializedAs maps the old field names so that assets saved under them still load
    /// their values.
    /// </summary>
    [SerializeField]
    [FormerlySerializedAs("subdivision")]
    int _subdivision = 1;
    [SerializeField]
    [FormerlySerializedAs("steps")]
    int _steps = 2;

	/// <summary>
	/// Every conversion here uses this fixed rate, not the device's output rate.
	/// </summary>
	public static double sampleRate = 44100;

	public static string relPath = "Assets/Resources/activity/Orchestra/Patterns/";
	
	public int subdivision {
		get {
			return _subdivision;
		}
		set
		{
			_subdivision = value;
		}
	} 
	
	public int steps {
		get {
			return _steps;
		}
		set
		{
			_steps = value;
		}
	}

    [SerializeField]
    [FormerlySerializedAs("mesure")]
    List<int> _mesure = new List<int>();

    public List<int> mesure
    {
        get
        {
            return _mesure;
        }
        set
        {
            _mesure = value;
        }
    }

	public string GetName() {
		return this.name;
	}



	public MusicPattern Clone()
	{
		// The clone gets its own mesure list filled with the same values, so editing one list
		// leaves the other unchanged; the asset name is not copied.
		var mp = ScriptableObject.CreateInstance<MusicPattern> ();
		mp.mesure.AddRange (this.mesure);
		mp.subdivision = this.subdivision;
		mp.steps = this.steps;
		return mp;
	}

	public static double CalcStepLengthSeconds(IMusicPattern mp, double bpm) {
		return CalcStepSampleLength (mp, bpm) / sampleRate;
	}

	public static double SamplesToSeconds(int sampleNum) {
		return sampleNum / sampleRate;
	}

	public static int SecondsToSamples(double time) {
		// Ceiling rounds up to whole samples: 0.5 s gives exactly 22050, and 0.00001 s (0.441
		// samples) gives 1.
		return (int)System.Math.Ceiling (time * sampleRate);
	}

	public static double GetCurrentSampleTime() {
		double t = UnityEngine.AudioSettings.dspTime;
		double st = t * MusicPattern.sampleRate;
		return st;
	}

	/// <summary>
	/// The pattern argument is ignored; only bpm affects the result.
	/// </summary>
	public static double CalcStepSampleLength(IMusicPattern mp, double bpm) {
		return CalcStepSampleLength (bpm);
	}

	public static double CalcStepSampleLength(double bpm) {
		// One step is a quarter of a beat: at 120 bpm, 60 / 480 = 0.125 s, which is 5512.5
		// samples.
		return  (60d / (bpm * 4 ) ) * MusicPattern.sampleRate;
	}

}

namespace SynchronizerData
{
	public struct BeatDecimalValues
	{
        static float dottedBeatModifier = 1.5f;
		/// <summary>
		/// Indexed by a BeatValue cast to int. SGPlayer divides by these values, so a larger entry
		/// gives a shorter period, and entry 0 must not be used there. Dotted entries are the plain
		/// value divided by 1.5.
		/// </summary>
		public static float[] values =
		{0f, //None
			4, //WholeBeat
			4 / dottedBeatModifier, //DottedWholeBeat
			2, //HalfBeat
			2 / dottedBeatModifier, //DottedHalfBeat
			1, //QuarterBeat
			1 / dottedBeatModifier, //DottedQuarterBeat
			0.5f, //EighthBeat
			0.5f / dottedBeatModifier, //DottedEighthBeat
			0.25f, //SixteenthBeat
			0.25f / dottedBeatModifier}; //DottedSixteenthBeat
	}
}


namespace Drarelin {
	[System.Serializable]
	public class TimeParams{
		public SynchronizerData.BeatValue time;
	}

	/// <summary>
	/// Test player: coroutines started in Start schedule sounds against currentSample, which Update
	/// refreshes, so every sound fires on the first frame at or after its target sample.
	/// </summary>
	public class SGPlayer : MonoBehaviour {
	#region fields
		
	public AudioSource source;
		public float bpm;
		public List<NOTES> scale;
		public List<AudioClip> bassNotes;
		public List<AudioClip> melodyNotes;
		public AudioClip click;
		NOTES[] allNotes;
		float currentSample;
		const int sampleFreq =  44100;

		public TimeParams bassTime;
		public TimeParams melodyTime;

		/// <summary>
		/// Sets a default of 112 bpm, a five-entry scale, half-beat bass timing and eighth-beat
		/// melody timing.
		/// </summary>
		public SGPlayer
		()
		{
			bpm = 112;
			scale = new List<NOTES> ();
			scale.Add (NOTES.Cs);
			scale.Add (NOTES.Ds);
			scale.Add (NOTES.Fs);
			scale.Add (NOTES.Gs);
			scale.Add (NOTES.As);
			bassTime = new TimeParams() { time = SynchronizerData.BeatValue.HalfBeat  };
			melodyTime = new TimeParams () { time = SynchronizerData.BeatValue.EighthBeat };
		}

		public AudioClip GetSound(SOUND s,int octave, NOTES note){
			List<AudioClip> l = null;
			switch (s) {
			case SOUND.Bass:
				l = bassNotes;
				break;
			case SOUND.Melody:
				l = melodyNotes;
				break;
			default:
				break;
			}
			// The clip list holds every note of each octave in a row, so the index is octave times
			// the number of NOTES values plus the note; out-of-range indexes return null. allNotes
			// is filled in Awake, which must run first.
			int noteIndex = octave * allNotes.Length + (int)note; 
			if(noteIndex < 0 || noteIndex > l.Count -1 )
				return null;
			return l[noteIndex];

		}
		#endregion

		private float CalcSamplePeriod(SynchronizerData.BeatValue beat){
			// Period in samples: at 112 bpm with QuarterBeat (value 1), 60 / 112 * 44100 = 23625.
			return (60 / (bpm *SynchronizerData.BeatDecimalValues.values [(int)beat])) * sampleFreq;
		}



		void Awake(){
			allNotes = (NOTES[])System.Enum.GetValues (typeof (NOTES));
			Debug.Log( "OUTPUT SAMPLE RATE : " + sampleFreq);
		}

	#region debug
		void Start() {
			StartCoroutine (PlayTick ());
			StartCoroutine (PlayLine (SOUND.Bass,1,2,bassTime));
			StartCoroutine (PlayLine (SOUND.Melody,1,4,melodyTime));
			StartCoroutine (TimedEvent (SynchronizerData.BeatValue.WholeBeat, RefreshTimes));
		}

		void RefreshTimes(){
			// Int Random.Range leaves out the upper bound, so bass gets indexes 5 to 8 and melody
			// gets 1 to 8, never 0.
			bassTime.time = (SynchronizerData.BeatValue)UnityEngine.Random.Range (5, 9);
			melodyTime.time = (SynchronizerData.BeatValue)UnityEngine.Random.Range (1, 9);
		}

		#endregion

		void Update(){
			currentSample = (float)UnityEngine.AudioSettings.dspTime * sampleFreq;
		}

		IEnumerator TimedEvent(SynchronizerData.BeatValue beat,System.Action onBeat){
			float nextTick = (float)UnityEngine.AudioSettings.dspTime * sampleFreq;
			while (true) {
				if (currentSample >= nextTick) {
					if (onBeat != null)
						onBeat ();
					// The next target grows from the previous target, not from the frame that
					// fired, so late frames do not push later beats back.
					nextTick += CalcSamplePeriod (beat);
				}
				yield return null;
			}
		}

		IEnumerator PlayTick(){
			// The first click waits one WholeBeat period, then clicks repeat every QuarterBeat
			// period.
			float nextTick = (float)UnityEngine.AudioSettings.dspTime * sampleFreq + CalcSamplePeriod(SynchronizerData.BeatValue.WholeBeat);
			while (true) {
				if (currentSample >= nextTick) {
					source.PlayOneShot (click);
					nextTick += CalcSamplePeriod (SynchronizerData.BeatValue.QuarterBeat);
				}
				yield return null;
			}
		}

		IEnumerator PlayLine(SOUND s, int octMin, int octMax,TimeParams timeParams){
			float nextBeat = (float)UnityEngine.AudioSettings.dspTime * sampleFreq + CalcSamplePeriod(SynchronizerData.BeatValue.WholeBeat); 
			while (true) {
				if (currentSample >= nextBeat) {
					// Int Random.Range leaves out octMax, so Start's bass line uses only octave 1
					// and the melody uses octaves 1 to 3.
					AudioClip c = GetSound (s,UnityEngine.Random.Range (octMin, octMax), scale [UnityEngine.Random.Range (0, scale.Count)]);
					source.PlayOneShot (c);
					// timeParams is read again on every note, so RefreshTimes changes take effect
					// from the next note on.
					nextBeat += CalcSamplePeriod(timeParams.time);
				}
				yield return null;
			}
		}
	}
}
