/*
 * Runs the orchestra activity: Init adds a MusicSequencePlayer and a BassLoopPlayer to this
 * object, mutes the main music and hooks the sequencer's song and step events. Touching a scene
 * blob plays the current pattern's clip of the same index, and when an input waiter expects that
 * index the note is scored by timing, paid in coins and added to the gauge. A full gauge forces a
 * solo, and HighlightCircle then starts the solo animation on blob 6. While a touch that began on
 * blob 6 is held, notes auto-play and solo gains are paid at intervals. OnDestroy unhooks the
 * events and restores the music volume.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Diagnostics;
using Drarelin;

public class OrchestraBehaviour : Drarelin.ActivityBehaviour {

	public Drarelin.OrchestraScene orchestraScene;
	public Drarelin.OrchestraService orchestraService;

	public OrchestraLD ld;

	public static bool cheat = false;

	CameraPOV camBackup;

	[HideInInspector] public OrchestraUI orchestraUI;
	[HideInInspector] public MusicSequencePlayer musicPlayer;
	[HideInInspector] public BassLoopPlayer bassLoop;

    /// <summary>
    /// Set twenty minutes in the past so that the first note tap sees a large gap and uses
    /// NO_JITTER.
    /// </summary>
    System.DateTime lastDateNoteSoundPlayed = System.DateTime.Now.AddMinutes(-20);

	protected float lastRateUpdate;
	public double currentJaugePoints;

	protected bool soloStarted;
	protected bool soloClickOk;
	protected bool hasPlayed = false;

	/// <summary>
	/// gainsList and gainsTimeList are parallel: each manual gain is added with its Time.fixedTime,
	/// and PlayUpdate removes both front entries and subtracts the gain from coinsGetLastSec once
	/// they are over a second old.
	/// </summary>
	protected List<double> gainsList = new List<double>();
	protected List<float> gainsTimeList = new List<float>();
	protected double coinsGetLastSec = 0d;

	private SoundInstance bgmSoundInstance;
	private float bgmVolume;
	private float soloTimeInterval;

	public override void Awake ()
	{


		base.Awake ();

		DebugCommands.Instance.AddCommand("orchestra", OrchestraCheatToggle, "Toggle orchestra cheat bool");


	}

	public override void Start ()
	{

		commonActivityUI.barUI.currentGameMult.gameObject.SetActive (false);
		commonActivityUI.barUI.gamePicto.sprite = commonActivityUI.activityPicto [6];

		commonActivityUI.barUI.jauge.maxValue = (float)ld.maxPointsJauge;
		commonActivityUI.barUI.jauge.value = 0f;
		commonActivityUI.barUI.gameTimer.value = 0f;
		commonActivityUI.barUI.gameTimer.maxValue = ld.soloDuration;
	}

	private void OrchestraCheatToggle(string[] args)
	{

		cheat = !cheat;

		UnityEngine.Debug.LogWarning("[OrchestraBehaviour] CHEAT IS " + (cheat ? "ON" : "OFF"));
	}
	
	public override void Init (ActivityManager mngr)
	{

		base.Init (mngr);
		orchestraService = (Drarelin.OrchestraService)mngr.activityService;
		ld = (OrchestraLD)mngr.activityLDParams;
		orchestraScene = (Drarelin.OrchestraScene)mngr.activityObject;
		camBackup = game.cameraControl.CloneCurrentPOV ();
		camBackup = game.cameraControl.JumpTo (activityManager.customMapView.cameraPOV);

		LoadActivityUI ("OrchestraUI");
		orchestraUI = (OrchestraUI)activityUI;

		musicPlayer = this.gameObject.AddComponent<MusicSequencePlayer> ();
		bassLoop = this.gameObject.AddComponent<BassLoopPlayer> ();

		// Attached before musicPlayer.Init runs; OnDestroy removes the same three handlers.
		musicPlayer.OnSong += OnSong;
		musicPlayer.OnPattern += OnPattern;
		musicPlayer.OnStep += OnStep;

        musicPlayer.Init(this);
		bassLoop.Init (this); 

		// The main music volume is saved and set to zero for the activity; OnDestroy writes
		// bgmVolume back.
		bgmSoundInstance = game.audioManager.GetSoundInstance (SoundName.MUSIQUE_PRINCIPALE);
		bgmVolume = bgmSoundInstance.source.volume;
        bgmSoundInstance.source.volume = 0f;

		if (cheat) {

			UnityEngine.Debug.LogWarning("[OrchestraBehaviour] warning, cheat is active.");

		}
		
	}

	public override void OnCoinGain (double inc, Drarelin.CountUpdateType type, Drarelin.CoinParticle particle, Drarelin.ActivityName sourceActivity)
	{
		if (sourceActivity != orchestraService.activityName) {
			return;
		}
		if (inc > 0) {
			if (type == Drarelin.CountUpdateType.AUTO_ADD) {

				if (commonActivityUI.coinTextPool != null) {
				}
			}
		}
		base.OnCoinGain (inc, type, particle, sourceActivity);
	}

	public override void PlayUpdate ()
	{
		base.PlayUpdate ();

		if(game.freezGame) {
			return;
		}

		// A gauge at its maximum turns on the solo; HighlightCircle later empties the gauge and
		// starts the solo animation.
		if (commonActivityUI.barUI.jauge.value >= ld.maxPointsJauge ) {
			
			soloStarted = true;

		}

		// Each pass looks only at the oldest entry at index 0 and drops it when it is more than
		// one second old, so expired gains leave from the front.
		for (int i = 0; i < gainsList.Count; i++) {
			if (gainsTimeList[0] + 1f < Time.fixedTime) {
				coinsGetLastSec -= gainsList [0];
				gainsList.Remove (gainsList [0]);
				gainsTimeList.Remove (gainsTimeList [0]);
			}
		}

		// This is true on about one frame per second, just after fixedTime passes a whole second
		// (12.01 with a deltaTime of 0.016 gives 0.01 < 0.016). The activity-time counter advances
		// only if a touch happened since the last count.
		if (Time.fixedTime % 1f < Time.deltaTime && hasPlayed) {
			orchestraService.onAcitivityTime++;
			hasPlayed = false;
		}

		// The rate text refreshes at most every 0.1 s, showing passive coinPerSecond plus the
		// manual gains of the last second.
		if (lastRateUpdate + 0.1f < Time.fixedTime) {
			commonActivityUI.coinRateText.text = NumberFormat.formatBigNumber(coinPerSecond + coinsGetLastSec, 2, 3);
			lastRateUpdate = Time.fixedTime;
		}

		// The countdown can go slightly below zero on its last frame; HighlightCircle acts only
		// once it is at or below zero.
		if (commonActivityUI.barUI.gameTimer.value >= 0) {
			commonActivityUI.barUI.gameTimer.value -= Time.deltaTime;
		}

		// soloClickOk is true only while a touch that began on blob 6 during the solo is held;
		// OnTouchUp clears it.
		if (soloClickOk) {

			musicPlayer.autoPlayNotes = true;

			if (soloStarted) {
				// Once soloTimeInterval passes ld.intervalFeedbackSolo, one solo gain is converted
				// and paid, recorded for the rate display, and the interval restarts from zero.
				if (soloTimeInterval > ld.intervalFeedbackSolo) {
				double gain = ld.getSoloGain ();
					if (gain > 0) {
						orchestraService.ManualIncrement(orchestraService.CalculateManualGain (gain));
					}
					coinsGetLastSec += orchestraService.CalculateManualGain (gain);
					gainsList.Add (orchestraService.CalculateManualGain (gain));
					gainsTimeList.Add (Time.fixedTime);
					soloTimeInterval = 0f;
				}
			soloTimeInterval += Time.deltaTime;
			}
		
		} else {

			 musicPlayer.autoPlayNotes = false;

		}
	}

	protected override void OnTouchUp (HedgehogTeam.EasyTouch.Gesture gesture)
	{

		base.OnTouchUp (gesture);
		soloClickOk = false;
	
	}

	void OnNoteSoundPlayed() {
		lastDateNoteSoundPlayed = System.DateTime.Now;
	}

	protected override void OnTouchDown (HedgehogTeam.EasyTouch.Gesture gesture)
	{
		
		hasPlayed = true;
		
		// Key tells whether the screen ray hit something, and Value holds the hit.
		var v = game.cameraControl.CastScreenRay (gesture.position);
		if (v.Key) {
			RaycastHit h = v.Value;
			Collider c = h.collider;
			var dateTimeNow  = System.DateTime.Now;
			var subtractedTimeSpan = dateTimeNow - lastDateNoteSoundPlayed;

			// index follows the blob array order, so blob i maps to clip i of the current pattern
			// and to waiters with stepValue i.
			int index = 0;
			foreach (OrchestraBlob o in orchestraScene.blobs) {
				if (c.gameObject == o.mat.gameObject) {

					if (soloStarted) {
						if(index == 6) {
							soloClickOk = true;
						}
					} else {

						if(musicPlayer.mp != null && musicPlayer.mp.clips != null && musicPlayer.mp.clips.Count - 1 >= index) {
							AudioClip clip = musicPlayer.mp.clips [index];
							bool jitterAvoidance = true;
							// If the previous note sound ended less than 110 ms ago, PARALLEL is
							// used instead of NO_JITTER: 80 ms gives PARALLEL, 500 ms gives
							// NO_JITTER. The end time comes from the OnDone callback set just
							// below.
							if (subtractedTimeSpan.TotalMilliseconds > 0d && subtractedTimeSpan.TotalMilliseconds < 110) {
								jitterAvoidance = false;
							}
							SoundInstance s = Drarelin.GameController.instance.audioManager.PlaySound(clip, SoundName.NOTE, SoundType.SFX, jitterAvoidance ? SoundPlayType.NO_JITTER : SoundPlayType.PARALLEL);
							s.OnDone = OnNoteSoundPlayed;

							// verify real play
							for (int i = 0; i < musicPlayer.inputWaiters.Count; i++) {
								var iw = musicPlayer.inputWaiters [i];
								// Only the first waiter expecting this blob is consumed: it is
								// scored, its arc is destroyed and it is removed from the list,
								// and the loop breaks right after the removal.
								if (iw.stepValue == index) {
									iw.notePlayed = true;
									UnityEngine.Debug.LogWarning("[OrchestraBehaviour] valid note played.");
									OnValidNotePlayed (iw);
									if (iw != null) {
										if (iw.circleArc != null)
										{
											UnityEngine.Debug.Log("DESTROYING CIRCLE ARC " + iw);
											Destroy(iw.circleArc.gameObject);
										}
										musicPlayer.inputWaiters.Remove (iw);
									}
									break;
								}
							}
						}
					}
				}
				index++;
			}
		}
	}



	void OnPattern ()
	{

	}

	void OnStep ()
	{

        if (musicPlayer.currentSong == null)
        {
            return;
        }

		// The setter ignores the same clip, so only a song change marks the bass loop dirty.
		bassLoop.currentLoop = musicPlayer.currentSong.songLevel.bassLoop;
		bassLoop.OnStep ();

		if (musicPlayer.currentSong.type == OrchestraSong.SongType.SOLO) {
			// The clamped fraction of the solo song still left is remapped from 0..1 into 0.25..1
			// for the button radius.
			orchestraUI.SoloButtonCircle.radius = Mathf.Clamp01 (1f - musicPlayer.currentSong.normalizedTime).Remap(0,1,0.25f,1f);
		}
	}

	private void ResetButtonsAndBlobs(int maxNotes)
	{


			orchestraUI.SetupButtons (this, maxNotes);
		orchestraUI.enableCirclesPointerTest = true;

		// Each circle is bound to the blob of the same index and placed at that blob's viewport
		// position; indexes without a circle are skipped.
		for (int i = 0; i < orchestraScene.blobs.Length; i++) {
			var c = orchestraUI.GetCircle (i);
			if (c == null)
				continue;
			c.associatedBlob = orchestraScene.blobs [i];
			var pos = new Vector2 (0, 0);
			pos = (Vector2)game.cameraControl.cam.WorldToViewportPoint (c.associatedBlob.transform.position);
			c.rect.SetPosition (pos, CoordinateSystem.IgnoreAnchorsAndPivotNormalized);
		}

		// Normal songs hide the solo button and keep circle pointer tests on; solo songs turn
		// those tests off.
		if (musicPlayer.currentSong.type == OrchestraSong.SongType.NORMAL) {
			orchestraUI.SoloButton.gameObject.SetActive(false);
			orchestraUI.enableCirclesPointerTest = true;
		} else if (musicPlayer.currentSong.type == OrchestraSong.SongType.SOLO) {
			orchestraUI.enableCirclesPointerTest = false;
		}		

	}

	void OnSong ()
	{

		int maxSongNotes = musicPlayer.GetCurrentSongMaxNumNotes ();
		
		ResetButtonsAndBlobs (maxSongNotes);

	    UpdateJaugeDisplay ();

	}
	
	void OnValidNotePlayed(InputWaiterContainer iwc) {

		// The score peaks at the middle of the input window: timeDistanceNormalized 0.5 gives 100,
		// 0.25 gives 50, and 0 or 1 gives 0. Cheat mode forces 100, and the division below maps it
		// to 0..1.
		double timingJugement = System.Math.Round(((1 - Mathf.Abs (1 - (iwc.timeDistanceNormalized * 2))) * 100));
		double gain = 0;
		double accuracyGain = 0;
		if (cheat) {
			timingJugement = 100d;
		}
		timingJugement = timingJugement/ 100d;

		iwc.notePlayedWell = true;
		orchestraScene.blobs [iwc.stepValue].POP ();

        // Each valid note adds the same ld.maxPointsAccuracySolo to the gauge whatever its timing;
        // timing only changes noteGain.
        accuracyGain = ld.maxPointsAccuracySolo;


        // With no current song, 60 bpm is passed.
        double noteGain = ld.getNoteGain(timingJugement, musicPlayer.currentSong != null ? musicPlayer.currentSong.songLevel.bpm : 60);
        if (noteGain > 0)
        {
            orchestraService.ManualIncrement(orchestraService.CalculateManualGain(noteGain));
            coinsGetLastSec += orchestraService.CalculateManualGain(noteGain);
            gainsList.Add(orchestraService.CalculateManualGain(noteGain));
            gainsTimeList.Add(Time.fixedTime);
        }


		commonActivityUI.barUI.jauge.value += (float)accuracyGain;

		// Runs after the gauge is raised, so the note that fills it forces the solo.
		CheckJaugeScore ();

		UpdateJaugeDisplay ();
	}

	void UpdateJaugeDisplay() {
	}

	void CheckJaugeScore()
	{
		if (commonActivityUI.barUI.jauge.value >= ld.maxPointsJauge) {
			musicPlayer.ForceSolo ();
		}
	}

	public void OnNoteUIClick(int note)
	{



		// In cheat mode a note click consumes the oldest waiting input, whichever note it is, and
		// scores it at full timing. Outside cheat mode the click does nothing.
		if (cheat) {

			if (musicPlayer.inputWaiters.Count >= 1) {
				InputWaiterContainer iwc = musicPlayer.inputWaiters[0];
				if (iwc != null) {
					iwc.notePlayed = true;
					OnValidNotePlayed(iwc);
					if (iwc.circleArc != null)
					{
						Destroy(iwc.circleArc.gameObject);
					}
					musicPlayer.inputWaiters.Remove(iwc);
				}
			}	

			return;
		}



	}

	public override void ActivityExit ()
	{
		// Returns to the camera view kept from Init.
		if (camBackup != null) {
			game.cameraControl.JumpTo (camBackup);
		}

		base.ActivityExit ();
	}

	public override void OnDestroy ()
	{

        if (musicPlayer != null)
        {
            musicPlayer.OnSong -= OnSong;
            musicPlayer.OnPattern -= OnPattern;
            musicPlayer.OnStep -= OnStep;
			Destroy (musicPlayer);
        }

        if (bassLoop != null)
        {
			Destroy (bassLoop);
        }

		// Restores the volume saved in Init, but only when the sound instance and its source still
		// exist.
		if (bgmSoundInstance != null) {
			if (bgmSoundInstance.source != null) {
				bgmSoundInstance.source.volume = bgmVolume;
			}
		}



		base.OnDestroy ();
	}

	/// <summary>
	/// Returns null on every path. It acts only once gameTimer is at or below zero: during a solo
	/// it animates blob 6 for ld.soloDuration, empties the gauge and refills the timer, and the
	/// animation's end clears soloStarted. Otherwise it animates the given blob for duration. Any
	/// animation already running on that blob is stopped first.
	/// </summary>
	public CircleArcUI HighlightCircle(int index, double duration)
	{
		if (game.freezGame) {
			return null;
		}
		if (index > orchestraScene.blobs.Length - 1 || index < 0)
			return null;

		if (commonActivityUI.barUI.gameTimer.value <= 0) {

			if (soloStarted) {

				var blob = orchestraScene.blobs [6];

				blob.ResetColor ();
				if (blob.colorAnimation != null) {
					StopCoroutine (blob.colorAnimation);
				}

				// The coroutine is stored on the blob so that a later highlight can stop it.
				StartCoroutine (blob.colorAnimation = AnimateColor (blob, ld.soloDuration, () => {
					soloStarted = false;
				}, true));


				commonActivityUI.barUI.jauge.value = 0;
				commonActivityUI.barUI.gameTimer.value = commonActivityUI.barUI.gameTimer.maxValue;

			} else {
				var blob = orchestraScene.blobs [index];
				blob.ResetColor ();
				if (blob.colorAnimation != null) {
					StopCoroutine (blob.colorAnimation);
				}

				StartCoroutine (blob.colorAnimation = AnimateColor (blob, (float)duration));
			}
		}

		return null;


	}

	private IEnumerator AnimateColor(OrchestraBlob b, float duration, Action onComplete = null, bool isSolo = false) {

		Color lerpc = b.originalColor;
		b.SetColor (lerpc);
		
		GameObject waterDrop = GameObject.Instantiate (orchestraScene.waterDropPrefab);
		// The drop spawns waterDropSpeedHeight.y above the spawn point, and DropMovement destroys
		// it after it falls that far, so it disappears at the spawn point's height.
		waterDrop.transform.position = b.waterDropSpawnPoints.position + Vector3.up * ld.waterDropSpeedHeight.y;
		waterDrop.GetComponent<DropMovement> ().ld = ld;
		waterDrop.GetComponent<SpriteRenderer> ().color = b.originalColor;

		for (float t = 0f; t < duration ; t += Time.deltaTime) {

			// Subtracting cancels the loop's increment, so the animation time stands still while
			// the game is frozen.
			if (game.freezGame) {
				t -= Time.deltaTime;
			}

			float fakeT;

			// Normal notes use a rise and fall: fakeT goes up over the first half of duration and
			// back down over the second.
			if (!isSolo) {
				fakeT = t.Remap (0, duration / 2f, 0f, 1);
				if (t >= duration / 2f) {
					fakeT = t.Remap (duration / 2f, duration, 1f, 0f);
				}
			} else {

				// In a solo, fakeT is min(t, 1) in the first half and min(duration - t, 1) in the
				// second, then scaled into 0..0.95. With duration 10, t 0.4 gives 0.4, t 5 to 9
				// gives 1, and t 9.5 gives 0.5.
				fakeT = t > 1 ? 1 : t;
				if (t >= duration / 2f) {
					fakeT = duration-t > 1 ? 1 : duration-t;
				}

				fakeT = fakeT.Remap (0f, 1f, 0f, 0.95f);
			}


			// Blends from the blob's original color toward ld.defaultBlobColor by fakeT.
			lerpc = Color.LerpUnclamped (b.originalColor, ld.defaultBlobColor, fakeT);
			b.SetColor(lerpc);
			yield return null;
		}

		b.ResetColor ();

		if (onComplete != null) {
			onComplete ();
		}
	}

}
