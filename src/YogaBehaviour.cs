/*
 * Runs the yoga mini game. Init gathers the UI, service, game object and YogaLD parameters, then a
 * coroutine moves the camera and starts the cat one frame later. The cat's events drive sounds and
 * the resets of accumulators and the multiplier. PlayUpdate accrues gains by distance, advances
 * NORMAL to MATRIX and raises the combo. handleActivityUIComponents turns a full gauge into the
 * DIVINLOAD, DIVIN and DIVINUNLOAD sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Drarelin;
using Hedgehog;
using Hedgehog.Localisation;
using HedgehogTeam.EasyTouch;
using TMPro;

public class YogaBehaviour : ActivityBehaviour {

	protected YogaService yogaService;
	protected YogaGameObject yogaGO;

	public enum YogaSoundState {
		NONE,
		DESEQUILIBRE,
		ELOIGNE,
		EQUILIBRE,
		OM,
		OM_PERFECT
	}

	protected List<double> gainsList = new List<double>();
	protected List<float> gainsTimeList = new List<float>();

	protected YogaSky sky;
	protected YogaCat cat;
	protected Text bonusText; 

	protected YogaLD yogaLD;

	protected double coinsGetLastSec = 0;

	protected float lastRateUpdate;
	protected double gainsSinceLastUpdate = 0;

	protected bool hasDownTouch = false;

	private float resetCatPos, zInitialRotation;
	private bool isDivinMode = false;
	private string currentCatAnimTriger = "";
	private float timeStamp;
	private float startUnloadingTime;
	bool started = false;

	
	protected YogaUI yogaUI;

	protected YogaSoundState _yogaSoundState = YogaSoundState.NONE;
	/// <summary>
	/// Plays the matching cat sound only when the state actually changes, so assigning the same
	/// state every frame stays silent; NONE plays nothing.
	/// </summary>
	public YogaSoundState yogaSoundState {
		get {
			return _yogaSoundState;
		}
		set {
			if(value != _yogaSoundState) {
				_yogaSoundState = value;
				switch(value) {
					case YogaSoundState.DESEQUILIBRE:
						game.audioManager.PlaySound(SoundName.CHAT_DESEQUILIBRE, SoundPlayType.UNDEFINED);
						break;
					case YogaSoundState.ELOIGNE:
						game.audioManager.PlaySound(SoundName.CHAT_ELOIGNE, SoundPlayType.UNDEFINED);
						break;
					case YogaSoundState.EQUILIBRE:
						game.audioManager.PlaySound(SoundName.CHAT_EQUILIBRE, SoundPlayType.UNDEFINED);
						break;
					case YogaSoundState.OM:
						game.audioManager.PlaySound(SoundName.CHAT_OM, SoundPlayType.UNDEFINED);
						break;
					case YogaSoundState.OM_PERFECT:
						game.audioManager.PlaySound(SoundName.CHAT_OM_REVERB, SoundPlayType.UNDEFINED);
						break;
				}
			}
		}
	}

	/// <summary>
	/// Resets the bar: the gauge targets toAchiveDivin, the countdown targets divinTimer and the
	/// multiplier returns to 1. It reads yogaLD, which Init assigns.
	/// </summary>
	public override void Start () {
		commonActivityUI.barUI.currentGameMultContainer.gameObject.SetActive(true);
		commonActivityUI.barUI.gamePicto.sprite = commonActivityUI.activityPicto[4];
		commonActivityUI.barUI.jauge.maxValue = yogaLD.toAchiveDivin;
		commonActivityUI.barUI.gameTimer.maxValue = yogaLD.divinTimer;
		commonActivityUI.barUI.jauge.value = 0f;
		commonActivityUI.barUI.gameTimer.value	= 0f;
		yogaService.ActivityMultiplier = 1d;
		
		commonActivityUI.barUI.currentGameMult.text = "" + yogaService.ActivityMultiplier;
	}

	public override void OnGainChange() {
	}

	/// <summary>
	/// Shows success text scaled by the multiplier over maxMultiplierHard, so 6 of 12 gives 0.5; a
	/// multiplier of 1 shows nothing.
	/// </summary>
	public override void OnMultiplierChange() {
		base.OnMultiplierChange();
		if(yogaUI != null) {
			double mvalue = yogaService.ActivityMultiplier;
			double mmax = yogaLD.maxMultiplierHard;
			if(mvalue != 1) {
				this.yogaUI.ShowSuccessText((float)(mvalue / mmax));
			}
		}
	}

	/// <summary>
	/// Stopping the running coroutine first keeps an earlier timer from hiding the new text before
	/// its 2 seconds are up.
	/// </summary>
	void PopText() {
		string str = "";
		Color tCol = Color.white;

		if (btref != null) {
			StopCoroutine (btref);
		}
		StartCoroutine(btref = (BonusText(str, tCol)));
	}
	 
	IEnumerator btref;

	IEnumerator BonusText(string str, Color col) {
		bonusText.text = str;
		bonusText.color = col;
		bonusText.gameObject.SetActive(true);
		yield return new WaitForSeconds (2.0f);
		bonusText.gameObject.SetActive(false);


	}

	bool catInTheZone = false;

	/// <summary>
	/// Sets the multiplier cap to maxCombo until PlayUpdate replaces it with the difficulty-based
	/// cap. The world setup waits for CutToYogaWorld.
	/// </summary>
	public override void Init (ActivityManager mngr) {
		base.Init (mngr);

		LoadActivityUI("YogaUI");
		yogaUI = activityUI as YogaUI;

		yogaUI.debugText.text = "";
		bonusText = yogaUI.bonusText;
		
		yogaService = (YogaService)mngr.activityService;
		yogaGO = (YogaGameObject)mngr.activityObject;
		yogaLD = (YogaLD)yogaService.activityManager.activityLDParams;
		yogaService.maxActivityMultiplier = yogaLD.maxCombo;

		
		StartCoroutine(CutToYogaWorld());
		
	}

	IEnumerator CutToYogaWorld () {
		// attendre la fin de la frame pour que la map soit chargé correctement
		yield return new WaitForEndOfFrame();

		game.cameraControl.JumpTo(activityManager.customMapView.cameraPOV);
		yogaGO.Activate();

		sky = yogaGO.sky;
		cat = yogaGO.cat;
		YogaStart();
		started = true;
	}

	private void YogaStart() {
		cat.levelDesign = yogaLD;
		cat.timeScale = yogaLD.baseTimeScale;
		cat.OnStateChange += this.OnCatStateChange;
		cat.OnCatInTheZone += this.OnCatInTheZone;
		cat.OnCatOutZone += this.OnCatOutZone;
		cat.OnCatLeaving += this.OnCatLeaving;
		cat.StartCat();
	}

	private void YogaStop() {
		cat.OnStateChange -= this.OnCatStateChange;
		cat.OnCatInTheZone -= this.OnCatInTheZone;
		cat.OnCatOutZone -= this.OnCatOutZone;
		cat.OnCatLeaving -= this.OnCatLeaving;
		cat.StopCat();
	}

	private void OnCatInTheZone() {
		catInTheZone = true;
		yogaSoundState = YogaSoundState.EQUILIBRE;
	}

	IEnumerator RandomSoundPhaseRef;

	SoundName randomSound;

	/// <summary>
	/// Only one random-sound loop runs at a time: the previous loop and its sound are stopped
	/// first.
	/// </summary>
	public void StartRandomSound(SoundName soundName) {
		StopRandomSound();
		randomSound = soundName;
		StartCoroutine(RandomSoundPhaseRef = RandomSoundPhase(soundName));
	}

	public void StopRandomSound() {
		if(RandomSoundPhaseRef != null) {
			if(randomSound != SoundName.NONE) {
				game.audioManager.StopSound(randomSound);
			}
			StopCoroutine(RandomSoundPhaseRef);
		}
	}

	/// <summary>
	/// Loops until stopped: it waits 1 to 5 seconds, plays the sound, waits for it to finish, then
	/// waits one more frame.
	/// </summary>
	IEnumerator RandomSoundPhase(SoundName soundName) {
		while(true) {
			float rand = UnityEngine.Random.Range(1f, 5f);
			yield return new WaitForSeconds(rand);
			var si = game.audioManager.PlaySound(soundName, SoundPlayType.UNDEFINED);
			while(!si.done) {
				yield return null;
			}
			yield return null;
		}
	}

	private float aumAccumulatorTime = 0;

	private void OnCatLeaving() {
		yogaSoundState = YogaSoundState.ELOIGNE;
	}

	private void OnCatOutZone() {
		catInTheZone = false;
		aumAccumulatorTime = 0;
		yogaSoundState = YogaSoundState.DESEQUILIBRE;
	}

	private float matrixAccumulatorTime = 0;

	/// <summary>
	/// Entering any state other than DIVINLOAD or DIVIN resets a raised multiplier, dims the sky
	/// and zeroes all three accumulators. Each new NORMAL or MATRIX phase therefore starts its
	/// combo from scratch.
	/// </summary>
	private void OnCatStateChange(YogaCatState oldState, YogaCatState newState) {

		switch(newState) {
			case YogaCatState.NORMAL:
				cat.timeScale = yogaLD.baseTimeScale;
				StartRandomSound(SoundName.YOGA_BOLTHIBETAIN);
				break;
			case YogaCatState.MATRIX:
				cat.timeScale = yogaLD.matrixTimeScale;
				yogaSoundState = YogaSoundState.OM;
				break;
			case YogaCatState.DIVIN:
				cat.timeScale = yogaLD.matrixTimeScale;
				StartRandomSound(SoundName.YOGA_OM);
				yogaSoundState = YogaSoundState.OM_PERFECT;
				break;
		}

		Debug.LogWarning("CAT STATE CHANGE");

		if(newState != YogaCatState.DIVINLOAD && newState != YogaCatState.DIVIN) {
			if(yogaService.ActivityMultiplier != 1f) {
				yogaService.ResetActivityMultiplier();
				commonActivityUI.barUI.currentGameMult.text = "" + yogaService.ActivityMultiplier;
				this.MultiplierChange(0.8f);
			}

			sky.intensify = 0;
			sky.SetColorLerp();

			aumAccumulatorTime = 0;
			matrixAccumulatorTime = 0;
			comboAccumulatorTime = 0;
		}
	}

	/// <summary>
	/// Only marks that a touch happened; PlayUpdate consumes the mark at the next whole-second
	/// tick.
	/// </summary>
	protected override void OnTouchDown(Gesture gesture) {
		hasDownTouch = true;
	}

	private float comboAccumulatorTime = 0;

	private float score = 0;

	public override void PlayUpdate () {
		base.PlayUpdate();

		if(game.freezGame) return;

		yogaUI.debugText.text = "Score: " + score + "\n";
		yogaUI.debugText.text += "cat " + (catInTheZone ? "haz aum" : "is stressed") + "\n";
		yogaUI.debugText.text += "distance : " + yogaGO.cat.distance + "\n";

		handleActivityUIComponents();

		// Drops gains older than one second from the front of the parallel lists and from
		// coinsGetLastSec, which leaves a rolling one-second sum. Entries are appended in time
		// order, and i-- keeps the loop on the new front after each removal.
		for(int i = 0; i < gainsList.Count; i ++) {
			if(gainsTimeList[0] + 1 < Time.fixedTime) {
				coinsGetLastSec -= gainsList[0];
				gainsList.Remove(gainsList[0]);
				gainsTimeList.Remove(gainsTimeList[0]);
				i--;
			}
		}

		// True in the frame just after each whole second of fixedTime, and only if a touch came in
		// since the last tick, so onAcitivityTime counts active seconds.
		if (Time.fixedTime % 1 <= Time.deltaTime && hasDownTouch) {
			yogaService.onAcitivityTime ++;
			cat.serviceOnAcitivityTime = yogaService.onAcitivityTime;

			// Both caps move from their easy value to their hard value as onAcitivityTime
			// approaches difficultyTimerMaxValue. Mathf.Lerp clamps beyond that, and the int cast
			// truncates.
			yogaService.maxActivityMultiplier = (int)Mathf.Lerp(yogaLD.maxMultiplier, yogaLD.maxMultiplierHard, yogaService.onAcitivityTime/yogaLD.difficultyTimerMaxValue);
			commonActivityUI.barUI.jauge.maxValue = Mathf.Lerp(yogaLD.toAchiveDivin, yogaLD.toAchiveDivinHard, yogaService.onAcitivityTime/yogaLD.difficultyTimerMaxValue);
			
			hasDownTouch = false;
		} 

		switch(yogaGO.cat.state) {
			case YogaCatState.NORMAL : {
				if(catInTheZone) {
					aumAccumulatorTime += Time.deltaTime;
					yogaUI.debugText.text += "ZEN (time " + aumAccumulatorTime + ")\n";
					
					// Gains are flushed at intervals from 0.5 s at distance 1 down to 0.05 s at
					// distance 0. Between flushes they accrue as manualGain × dt × (1 −
					// distance)², for example 10 × 0.02 × 0.25 = 0.05 per frame at distance 0.5.
					if(lastRateUpdate + Mathf.Lerp(0.5f, 0.05f, 1f-cat.distance) < Time.fixedTime) {
						MakeGains();
					} else {
						gainsSinceLastUpdate += yogaService.manualGain * Time.deltaTime * (1f - cat.distance) * (1f - cat.distance);
					}
				} else {
					
					yogaUI.debugText.text += "STRESSED\n";
				}
				// Spending aumTime seconds in the zone in total moves the cat to MATRIX.
				if(aumAccumulatorTime >= yogaLD.aumTime) {
					yogaGO.cat.state = YogaCatState.MATRIX;
				}
				break;
			}
			case YogaCatState.MATRIX: {
				matrixAccumulatorTime += Time.deltaTime;
				yogaUI.debugText.text += "MATRIX (time " + matrixAccumulatorTime + ")\n";			
				if(catInTheZone == false) {
					yogaGO.cat.state = YogaCatState.NORMAL;
				} else {
					yogaUI.debugText.text += "COMBO (time " + comboAccumulatorTime + ")\n";
					if(lastRateUpdate + Mathf.Lerp(0.5f, 0.05f, 1f-cat.distance) < Time.fixedTime) {
						MakeGains();
					} else {
						gainsSinceLastUpdate += yogaService.manualGain * Time.deltaTime * (1f - cat.distance) * (1f - cat.distance);
					}

					// Every comboStayTime seconds in the zone raises the multiplier by one and
					// brightens the sky in proportion to the cap, so 3 of 6 gives 0.5. The timer
					// is checked before it is advanced.
					if(comboAccumulatorTime >= yogaLD.comboStayTime) {
						// incrementer combo

						yogaService.ActivityMultiplier++;
						commonActivityUI.barUI.currentGameMult.text = "" + yogaService.ActivityMultiplier;

						this.MultiplierChange(1.5f);

						sky.intensify = (float)yogaService.ActivityMultiplier/yogaService.maxActivityMultiplier;
						sky.SetColorLerp();
						comboAccumulatorTime = 0;
					}
					yogaUI.debugText.text += "COMBO COUNT : " + yogaService.ActivityMultiplier + "\n";
					comboAccumulatorTime += Time.deltaTime;
				}
				break;
			}
			case YogaCatState.DIVIN: {
				if(lastRateUpdate + Mathf.Lerp(0.5f, 0.05f, 1f-cat.distance) < Time.fixedTime) {
					MakeGains();
				} else {
					gainsSinceLastUpdate += yogaService.manualGain * Time.deltaTime * (1f - cat.distance) * (1f - cat.distance) * 1.05;
				}
				break;
			}
		}

		yogaGO.shine.gameObject.transform.localPosition = Vector3.up * ((yogaLD.maxPos - yogaLD.minPos) * 3 / 3 + yogaLD.minPos);

		// This must follow the switch because it resets lastRateUpdate, which the flush checks
		// above compare against; flushing and the rate display share one interval.
		if(lastRateUpdate + Mathf.Lerp(0.5f, 0.05f, 1f-cat.distance) < Time.fixedTime) {
			commonActivityUI.coinRateText.text = NumberFormat.formatBigNumber(coinPerSecond + coinsGetLastSec, 2, 3);
			lastRateUpdate = Time.fixedTime;
		}
	}

	/// <summary>
	/// Pays the pending amount and records it with its time for the rolling one-second rate.
	/// </summary>
	void MakeGains() {
		yogaService.ManualIncrement(gainsSinceLastUpdate);
		gainsList.Add(gainsSinceLastUpdate);
		gainsTimeList.Add(Time.fixedTime);
		coinsGetLastSec += gainsSinceLastUpdate;
		gainsSinceLastUpdate = 0;
	}

	

	/// <summary>
	/// A full gauge starts DIVINLOAD. The cat then swings upright over 0.33 s and the halo fades
	/// until 1 s. DIVIN lasts for the countdown, DIVINUNLOAD lasts timeToFall, and the cat then
	/// returns to MATRIX.
	/// </summary>
	private void handleActivityUIComponents() {
		//timer Divin
		if(catInTheZone && cat.state != YogaCatState.DIVINUNLOAD)
			commonActivityUI.barUI.jauge.value += Time.deltaTime * 2f * (1 - Mathf.Sqrt(cat.distance));
			
		// The gauge fills at 2 × (1 − √distance) per second while the cat is in the zone, which is
		// 1 per second at distance 0.25. isDivinMode stops the sequence from restarting while it
		// runs.
		if(! isDivinMode && commonActivityUI.barUI.jauge.value == commonActivityUI.barUI.jauge.maxValue) {
			//cat rotation;
			resetCatPos = Time.fixedTime;
			cat.state = YogaCatState.DIVINLOAD;
			game.cameraControl.StartCameraTweenToPOV(activityManager.customMapView2.cameraPOV, null, -1f);

			isDivinMode = true;
			// Recorded once so movePlayerDivin can compute fixed per-frame steps from the starting
			// angle.
			zInitialRotation = cat.cat.localRotation.eulerAngles.z;
			timeStamp = Time.deltaTime;
		}

		if(Time.fixedTime - resetCatPos <= 0.33f + Time.deltaTime) {
			movePlayerDivin(Time.fixedTime - resetCatPos,0.33f);                        
		}else if(Time.fixedTime - resetCatPos >= 0.33f + Time.deltaTime && Time.fixedTime - resetCatPos <= 1) {
			timeStamp += Time.deltaTime/5;
			cat.catHaloSprite.GetComponent<SpriteRenderer>().color = Color.Lerp(Color.white, new Color(0,0,0,0),(Time.fixedTime - resetCatPos - 0.33f)/(0.67f) );
			// plumer en fin de transition divin
			if(currentCatAnimTriger != "levite" && Time.fixedTime - resetCatPos >= 0.33f + 0.33f) {
				cat.SetTrigger("levite");
				currentCatAnimTriger = "levite";
			}
		}else if(isDivinMode && commonActivityUI.barUI.gameTimer.value == 0  && cat.state != YogaCatState.DIVINUNLOAD) {
			// fin de la transition divin

			commonActivityUI.barUI.gameTimer.value = commonActivityUI.barUI.gameTimer.maxValue;
			cat.state = YogaCatState.DIVIN;
			yogaGO.shine.gameObject.SetActive(true);
			yogaGO.halo.gameObject.SetActive(false);
			cat.catHaloSprite.gameObject.SetActive(false);
		}

		// timer de la partie divin
		if(isDivinMode && commonActivityUI.barUI.gameTimer.value > 0) {
			commonActivityUI.barUI.gameTimer.value -= Time.deltaTime;
			if(commonActivityUI.barUI.gameTimer.value <= 0) {
				commonActivityUI.barUI.jauge.value = 0;
				if(cat.state != YogaCatState.DIVINUNLOAD) {
					game.cameraControl.StartCameraTweenToPOV(activityManager.customMapView.cameraPOV, null, -1f);
					cat.state = YogaCatState.DIVINUNLOAD;
					startUnloadingTime = Time.fixedTime;
				}
			}	
		} else if(isDivinMode && cat.state == YogaCatState.DIVINUNLOAD && Time.fixedTime - startUnloadingTime <= yogaLD.timeToFall) {
			if(Time.fixedTime - startUnloadingTime >= yogaLD.timeToFall/2 && currentCatAnimTriger != "en_appui") {
				cat.SetTrigger("en_appui");
				currentCatAnimTriger = "en_appui";
			}
		} else if(isDivinMode && cat.state == YogaCatState.DIVINUNLOAD) {
			// fin transition pour enlevé divin

			yogaGO.shine.gameObject.SetActive(false);
			yogaGO.halo.gameObject.SetActive(true);
			cat.catHaloSprite.gameObject.SetActive(true);
			isDivinMode = false;
			cat.state = YogaCatState.MATRIX;
		}
	}

	/// <summary>
	/// During the first two thirds of length, the cat turns from its starting z angle to 10° past
	/// upright on the opposite side, reading angles above 180 as negative. It turns back to 0 in
	/// the last third. Each frame's step is angle × dt / phase duration, so z = 20, length 0.33 and
	/// dt 0.02 give a first step of −30 × 0.02 / 0.22 ≈ −2.7°. Once past length, the rotation is
	/// set to 0.
	/// </summary>
	void movePlayerDivin(float deltaTime, float length){
		float toRotate = 0;

		float toRotateInit = 0;
		float toRotateSecond = 0;
		Debug.Log(zInitialRotation);
		if(zInitialRotation > 180) {
			toRotateInit = (10 - (zInitialRotation - 360)) / (1f / Time.deltaTime) / (length * 0.66666666f);
			toRotateSecond = (-10) / (1f / Time.deltaTime) / (length * 0.333333333f);
		} else {
			toRotateInit = (-10 - zInitialRotation) / (1f / Time.deltaTime) / (length * 0.66666666f);
			toRotateSecond = 10 / (1f / Time.deltaTime) / (length * 0.333333333f);
		}
		
		if(deltaTime < length * 0.66666666f) {
			toRotate = toRotateInit;
		} else if(deltaTime > length)
			toRotate = 0;
		else
			toRotate = toRotateSecond;

		if(deltaTime < length * 0.66666666f) {
			cat.cat.localRotation = Quaternion.Euler(new Vector3(0,0,(toRotate + cat.cat.localRotation.eulerAngles.z)));
		} else if(deltaTime > length){
			cat.cat.localRotation = Quaternion.Euler(new Vector3(0,0,0));
		} else {
			cat.cat.localRotation = Quaternion.Euler(new Vector3(0,0,(toRotate + cat.cat.localRotation.eulerAngles.z)));
		}
	}

	/// <summary>
	/// Unsubscribes from the cat before the behaviour goes away, then deactivates the yoga objects.
	/// </summary>
	public override void OnDestroy() {
		YogaStop();
		yogaGO.Deactivate();
		base.OnDestroy();
	}
}
