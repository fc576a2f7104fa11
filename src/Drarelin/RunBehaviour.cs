/*
 * Runs the tap-driven run activity. Each tap fills the jauge, may grab a flying Papillon and,
 * capped per 0.1 s window, calls RunService.ManualIncrement. OnTimePapillon parks one Papillon
 * off-screen left and restarts the countdown; once the jauge is full, a tap launches the first
 * Papillon without a coroutine through AnimPapillon, which spawns its successor first. PlayUpdate
 * ages timestamp lists, computes the decaying capture bonus, handles timer expiry, captures and
 * removes Papillons, and sets run speed and music pitch from tap frequency. Init subscribes
 * OnSecond, and OnDestroy undoes it and restores speeds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;
using HedgehogTeam.EasyTouch;
using Drarelin;

namespace Drarelin
{
public class RunBehaviour : ActivityBehaviour
{
	/// <summary>
	/// Real time at which the current 0.1 s tap window opened; -1 means no window is open and
	/// PlayUpdate opens one on its next frame.
	/// </summary>
	protected float fingerCountAccumulatorStart = -1;
	protected CourseGameObject machineCourse;
	protected int coinNum = 0;
	protected RunService runService;
	protected CourseLD courseLD;
	/// <summary>
	/// Taps in the current window; OnTouchDown stops incrementing once it exceeds 10, so at most 11
	/// manual increments happen per window.
	/// </summary>
	protected int fingerCountAccumulator = 0;
	protected float machineCourseDefaultSpeed;
	protected float drarelinDefaultSpeed;
	protected List<Papillon> papillons;
	protected GameObject butterflyPrefab;
	protected float lastTimerReset;
	/// <summary>
	/// Tap times in Time.fixedTime; the whole list is cleared once the newest tap is over 0.5 s
	/// old, otherwise entries age out after 2 s.
	/// </summary>
	protected List<float> clickList;
	protected List<float> clickListLastHalfSec;
	/// <summary>
	/// Paired by index with papillonValueList (capture time and reward); both age out together
	/// after 1.5 s.
	/// </summary>
	protected List<float> papillonClickList;
	protected List<double> papillonValueList;
	protected double papillonReward = 0;
	protected Perlin perlin;

	private SoundInstance runSound;
	private bool hasbeentouched;
	private bool caughtAButterfly = true;
	
	/// <summary>
	/// Finished Papillons gathered during the foreach in PlayUpdate and removed afterwards, since
	/// removing from papillons inside that loop would break its enumerator.
	/// </summary>
	private List<Papillon> pgc = new List<Papillon>();

	private float currentTimerPapillon = -1;

	/// <summary>
	/// Current and target music pitch; PlayUpdate eases the current value toward the target each
	/// frame.
	/// </summary>
	private float lastSoundSpeed = 0.5f;
	private float targetSoundSpeed = 0.5f;

	public override void Init(ActivityManager mngr)
	{
		this.perlin = new Perlin(0x3E7);

		subObjectDistanceToCamera = 5;
		createSubObjectOnInit = true;
		
		base.Init (mngr);

		papillons = new List<Papillon>();
		courseLD = activityManager.activityLDParams as CourseLD;
		machineCourse = (CourseGameObject)activityManager.activityObject;
		butterflyPrefab = machineCourse.butterflyPrefab1;
		
		drarelin.MoveToActivity(activityManager, true);
		
		machineCourse.StartAnimation();
		machineCourseDefaultSpeed = machineCourse.speed;
		drarelinDefaultSpeed = (float)drarelin.speed;

		runService = GameController.instance.services.GetService<RunService>(true);
		lastTimerReset = Time.realtimeSinceStartup;
		clickList = new List<float>();
		clickListLastHalfSec = new List<float>();
		papillonClickList = new List<float>();
		papillonValueList = new List<double>();

		// Must stay paired with the unsubscribe in OnDestroy.
		game.scheduleService.secondsTimer.OnInterval += OnSecond;

		SetSoundSpeed(0.5f);
	}


	protected override void OnSecond(double delta)
	{
		base.OnSecond(delta);
		// Reports TOTAL_CLICKS at most once per tick, and only if a touch ended since the last
		// one.
		if(hasbeentouched)
		{
			TriggerSuccess(GameSuccessType.TOTAL_CLICKS, runService.totalClicks);
			hasbeentouched = false;
		}
	}
	
	
	
	public override void Start()
	{
		// Parks the first Papillon and starts the countdown before play begins.
		this.OnTimePapillon();
		this.commonActivityUI.barUI.currentGameMultContainer.gameObject.SetActive(false);
		this.commonActivityUI.barUI.gamePicto.sprite = this.commonActivityUI.activityPicto[0];

		runSound = game.audioManager.PlaySound(courseLD.GetCatSound(game.scheduleService.GetNormalizedProgress()), SoundPlayType.UNDEFINED);
		if(runSound != null)
		{
			runSound.source.loop = true;
		}
	}

	public override void OnGainChange()
	{
	}

	public override void OnCoinGain(double inc, CountUpdateType type,  CoinParticle particle, ActivityName sourceActivity){
		
		if(sourceActivity != runService.activityName){ return;}
		
		// An automatic-gain increment is shown as coinPerSecond instead of the raw amount.
		if (inc == runService.automaticGain){
			inc = coinPerSecond;
		}

		
		// Zero or negative gains and other update types are dropped without reaching the base
		// handler.
		if (inc > 0){
			if (type == CountUpdateType.AUTO_ADD || type == CountUpdateType.MANUAL_ADD){
				
				if (commonActivityUI.coinTextPool != null){
					CoinTextPop obj = commonActivityUI.coinTextPool.PopCoin();
					obj.SetCoinGainText(inc);
					obj.FollowCoinParticle(particle);
				}
				
				base.OnCoinGain(inc,  type,  particle, sourceActivity);
			}
		}
	}
	
	protected override void OnTouchUp(Gesture gesture)
	{
		base.OnTouchUp(gesture);
		// Releases any Papillon held by the lifting finger; a click is counted on release, not on
		// press.
		foreach (var p in papillons)
		{
			if (p.fingerId == gesture.fingerIndex)
			{
				p.fingerId = -1;
				p.fingerTimer = 0;
			}
		}

		runService.totalClicks++;
		hasbeentouched = true;
	}

	protected override void OnTouchDown(Gesture gesture)
	{
		base.OnTouchDown(gesture);
		
		// The jauge is filled before the popup check, so taps under a popup still count. With
		// maxValue 15, taps 1 to 15 raise the value to 15 and tap 16 resets it and launches a
		// Papillon.
		if (commonActivityUI.barUI.jauge.value >= commonActivityUI.barUI.jauge.maxValue)
		{
			commonActivityUI.barUI.jauge.value = 0;
		
			foreach (Papillon p in papillons)
			{
				if (p.coroutine == null)
				{
					// Storing the enumerator marks the Papillon as launched, so later taps skip it
					// and DestroyPapillon can stop it; break launches only one.
					StartCoroutine(p.coroutine = this.AnimPapillon(p));
					break;
				}
			}
		}
		else
		{
			commonActivityUI.barUI.jauge.value++;
		}

		if (game.uiManager.popupManager.hasActivePopup){
			return;
		}
		
		KeyValuePair<bool, RaycastHit> res = game.cameraControl.CastScreenRay(gesture.position);
		
		
		clickList.Add(Time.fixedTime);
		clickListLastHalfSec.Add(Time.fixedTime);

		if (res.Key)
		{
			RaycastHit hit = res.Value;
			Collider c = hit.collider;
			foreach (Papillon p in papillons)
			{
				// Only a Papillon in flight and not already held can be grabbed; PlayUpdate turns
				// the grab into a capture.
				if (p.clickable && p.fingerId < 0 && c.gameObject == p.gameObject)
				{
					p.fingerId = gesture.fingerIndex;
				}
			}
		}
		if (fingerCountAccumulator > 10) { return; }

		runService.ManualIncrement();
		fingerCountAccumulator++;
	}

	
	private void OnTimePapillon()
	{
		// Difficulty ratio is activity seconds over difficultyTimerMaxValue and grows as the
		// player keeps tapping.
		currentTimerPapillon = courseLD.getRandomSpawnTime(this.runService.onAcitivityTime / courseLD.difficultyTimerMaxValue);
		commonActivityUI.barUI.jauge.value = 0;
		commonActivityUI.barUI.gameTimer.maxValue = currentTimerPapillon;
		commonActivityUI.barUI.gameTimer.value = commonActivityUI.barUI.gameTimer.maxValue;
		
		PapillonDef bonus = courseLD.GetRandomPapillonDef();

		Papillon p = new Papillon();
		p.bonus = bonus;

		int idx = 0;
		GameObject go = null;
		switch (bonus.type)
		{
			case BonusType.Common:
				go = ((CourseGameObject)activityManager.activityObject).butterflyPrefab1;
				idx = 0;
				break;
			case BonusType.Normal:
				go = ((CourseGameObject)activityManager.activityObject).butterflyPrefab2;
				idx = 1;
				break;
			case BonusType.Rare:
				go = ((CourseGameObject)activityManager.activityObject).butterflyPrefab3;
				idx = 2;
				break;
			case BonusType.Extraordinary:
				go = ((CourseGameObject)activityManager.activityObject).butterflyPrefab4;
				idx = 3;
				break;
		}

		// Mathf.Lerp clamps the ratio to [0, 1] and the cast truncates: min 2, max 6, ratio 0.5
		// gives 4.
		p.cpsToGet = (int)Mathf.Lerp(courseLD.papillons[idx].minCPSToGet, courseLD.papillons[idx].maxCPSToGet, this.runService.onAcitivityTime / courseLD.difficultyTimerMaxValue);

		this.commonActivityUI.barUI.gameTimerColor.color = this.courseLD.papillons[idx].papillonColor;
		
		p.gameObject = Instantiate(go);
		p.gameObject.transform.SetParent(this.subObject.transform, false);
		p.gameObject.transform.localPosition = Vector3.zero;
		p.gameObject.transform.localRotation = Quaternion.AngleAxis(180, Vector3.up);
		// Places the Papillon just past the left edge by half its collider width so it starts
		// fully off-screen.
		p.gameObject.transform.localPosition = Vector3.left * (cameraWidthRange/2 + p.gameObject.GetComponent<BoxCollider>().bounds.size.x/2);
		
		papillons.Add(p);

		
		// The cast applies to the timer alone: 5.7 s and cpsToGet 3 give 5 * 3 = 15 taps.
		this.commonActivityUI.barUI.jauge.maxValue = (int)currentTimerPapillon * p.cpsToGet;

		lastTimerReset = Time.realtimeSinceStartup;
	}

	private void SetPapillonPos(GameObject p, Vector3 localPosition)
	{
		float intensity = 0.1f;
		
		// Adds a small Perlin wobble, scaled by 0.1, on both axes over time around the
		// interpolated path.
		p.transform.localPosition = localPosition + Vector3.up*(perlin.Noise(Time.time, 0)*2f-1f)*intensity + Vector3.right*(perlin.Noise(0, Time.time)*2f-1f)*intensity ;
	}
	
	private System.Collections.IEnumerator AnimPapillon(Papillon p)
	{
		GameObject go = p.gameObject;
		// Spawning the successor first resets jauge and countdown and makes the new one the list's
		// last entry.
		OnTimePapillon();
		Vector3 randHeight = Vector3.up * Random.Range(cameraHeightRange/9, cameraHeightRange/6);
		Vector3 dir = Vector3.left;
		float dist = cameraWidthRange/2;
		Bounds bounds = p.gameObject.GetComponent<BoxCollider>().bounds;
		Vector3 size = bounds.size;
		Vector3 startPos = dir * (dist + size.x / 2) + randHeight;
		go.transform.localPosition = startPos;
		// Ends at x = cameraWidthRange, well past the right edge at half that width; with width 10
		// it flies from about -5 to 10.
		Vector3 endPos = Vector3.right * cameraWidthRange + randHeight;

		float startTime = Time.time;

		float duration = courseLD.butterflyTweenTime;
		p.clickable = true;
		
		SoundInstance si = game.audioManager.PlaySound(SoundName.COURSE_PAPILLON, SoundPlayType.UNDEFINED);

		
		while(Time.time - startTime < duration)
		{
			float t = (Time.time - startTime) / duration;
			
			

			Vector3 lerpPos = Vector3.Lerp(startPos, endPos, t);
			SetPapillonPos(go, lerpPos);
			
			yield return null;
		}

		if (si != null)
		{
			si.source.loop = true;
		}
		
		// An escaped Papillon is no longer grabbable; done makes PlayUpdate remove it without a
		// capture.
		p.clickable = false;
			
		SetPapillonPos(go, endPos);
		game.audioManager.PlaySound(SoundName.PAPILLON_MANQUE, SoundPlayType.UNDEFINED);
		game.audioManager.StopSound(SoundName.COURSE_PAPILLON);

		p.done = true;
	}

	private void DestroyPapillon(Papillon p)
	{
		// Stopping the coroutine keeps AnimPapillon from touching a destroyed GameObject.
		if (p.gameObject != null) { Destroy(p.gameObject); }

		if (p.coroutine != null)
		{
			StopCoroutine(p.coroutine);
		}
	}

	private void OnPapillonCapture(Papillon p)
	{
		GameObject go = activityManager.sharedProperties.sparkles;
		
		GameObject sparkles = GameObject.Instantiate(go);
		sparkles.transform.SetParent(p.gameObject.transform.parent);
		sparkles.transform.localPosition = p.gameObject.transform.localPosition;
		sparkles.transform.localScale = Vector3.one * 0.2f;
		//popping big text of total cps
		double reward = courseLD.getPapillonCaptureReward(p.bonus, runService.GetGlobalGPCMultiplier() <= 1 ? 1 : runService.GetGlobalGPCMultiplier());
		this.PopBigText(p.gameObject, reward);
		coinService.AddCoins(activityManager.activityName, reward, CountUpdateType.MANUAL_ADD);
		
		// Recorded so the reward shows in the coin rate, fading out over 1.5 s.
		papillonClickList.Add(Time.fixedTime);
		papillonValueList.Add(reward);

		game.audioManager.PlaySound(SoundName.COURSE_FILET, SoundPlayType.UNDEFINED);

		runService.caughtButterflies++;
		this.TriggerSuccess(GameSuccessType.COLLECTED_BUTTERFLIES, runService.caughtButterflies);
		caughtAButterfly = true;
	}


	public override void PlayUpdate()
	{
		
		if (!game.freezGame)
		{
			// Moves a fraction deltaTime of the gap per frame: last 0.5, target 1, dt 0.02 gives
			// 0.51.
			float progress = Mathf.Lerp(this.lastSoundSpeed, this.targetSoundSpeed, Time.deltaTime);
			StateActivity state = game.GetCurrentState<StateActivity>();
			if (state.bgmSoundInstance != null)
			{
				state.bgmSoundInstance.source.pitch = progress;
			}
			this.lastSoundSpeed = progress;
				

			base.PlayUpdate();

			if (clickList.Count > 0 && clickList[clickList.Count-1] + 0.5 < Time.fixedTime)
			{
				while (clickList.Count > 0)
				{
					clickList.Remove(clickList[0]);
				}
			}

			for (int i = 0; i < clickList.Count; i++)
			{
				if (clickList[0] + 2 < Time.fixedTime)
				{
					clickList.Remove(clickList[0]);
				}
			}
			for (int i = 0; i < clickListLastHalfSec.Count; i++)
			{
				if (clickListLastHalfSec[0] + 0.5 < Time.fixedTime)
				{
					clickListLastHalfSec.Remove(clickListLastHalfSec[0]);
				}
			}
			for (int i = 0; i < papillonClickList.Count; i++)
			{
				if (papillonClickList[0] + 1.5 < Time.fixedTime)
				{
					papillonClickList.Remove(papillonClickList[0]);
					papillonValueList.Remove(papillonValueList[0]);
				}
			}

			this.papillonReward = 0;
			for (int i = 0; i < papillonClickList.Count; i++)
			{
				// Each capture adds its reward times the share of its 1.5 s left: 300 caught 0.5 s
				// ago adds 200.
				papillonReward += papillonValueList[i] * ((papillonClickList[i] + 1.5 - Time.fixedTime) / 1.5);
			}
			// When the timer runs out, the waiting butterfly, the last one added, is dropped and a new
			// round starts; one launched before it flies on. This needs the list to be non-empty.
			if (this.commonActivityUI.barUI.gameTimer.value <= 0)
			{
				game.audioManager.PlaySound(SoundName.JAUGE_PAPILLON_MANQUE, SoundPlayType.UNDEFINED);
				Papillon p = papillons[papillons.Count - 1];
				this.DestroyPapillon(p);
				papillons.Remove(p);
				this.OnTimePapillon();
			}

			
			foreach (var p in papillons)
			{
				// fingerTimer is only set to 0 in this file, so a grabbed Papillon is captured on
				// the next frame.
				if ( ! p.done && p.fingerId > -1 && p.fingerTimer>= 0)
				{
					p.done = true;
					this.OnPapillonCapture(p);
				}
				if (p.done)
				{
					this.pgc.Add(p);
				}
			}

			foreach (var p in this.pgc)
			{
				DestroyPapillon(p);
				papillons.Remove(p);
			}
			this.pgc.Clear();



			// Reaching zero triggers the expiry branch above on a later frame.
			this.commonActivityUI.barUI.gameTimer.value -= Time.deltaTime;

			// Once each time a whole second of game time passes, at any frame rate.
			if (Mathf.Floor(Time.time) != Mathf.Floor(Time.time - Time.deltaTime))
			{
				// An activity second counts only if a tap happened within the last second, so idle
				// time doesn't raise difficulty.
				if (clickList.Count > 0 && clickList[clickList.Count - 1] + 1 > Time.fixedTime)
				{
					runService.onAcitivityTime ++;
				}
			}

			if (fingerCountAccumulatorStart < 0) { fingerCountAccumulatorStart = Time.realtimeSinceStartup; }
			
			if (Time.realtimeSinceStartup - fingerCountAccumulatorStart >= 0.1f){
				// Runs before the reset, so OnTapFrequencyUpdate still reads this window's tap
				// count.
				OnTapFrequencyUpdate(fingerCountAccumulator*2);
				fingerCountAccumulator = 0;
				fingerCountAccumulatorStart = -1;
			}

			float cps = 0;
			if (papillonClickList.Count > 0)
			{
				cps += papillonClickList.Count * ((papillonClickList[0] + 1.5f - Time.fixedTime)/1.5f);

			}
		}
	}

	private void OnTapFrequencyUpdate(float freq)
	{
		// clickList spans up to 2 s, so half its count approximates taps per second: 8 taps and
		// manualGain 5 add 20.
		commonActivityUI.coinRateText.text = NumberFormat.formatBigNumber(coinPerSecond + ((clickList.Count/2f) * runService.manualGain) + papillonReward, 2, 3);
		
		if (drarelin != null && machineCourse != null)
		{
            // More than 2 taps in the 0.1 s window gives speed 1.6, exactly 2 gives 1.4, fewer
            // restores defaults.
            if(fingerCountAccumulator > 2) {
				machineCourse.speed = 1.6f;
				drarelin.speed = 1.6f;
			}
			else if(fingerCountAccumulator > 1) {
				machineCourse.speed = 1.4f;
				drarelin.speed = 1.4f;
			}
			else {
				machineCourse.speed = machineCourseDefaultSpeed;
				drarelin.speed = drarelinDefaultSpeed;
			}

			SetSoundSpeed(freq.Remap(0, 2f, .5f, 10f));
		}
	}

	private void SetSoundSpeed(float speed = 1f)
	{
		// Clamp01 keeps the pitch target within 0 to 1, whatever the remapped frequency.
		targetSoundSpeed = Mathf.Clamp01(speed);
	}

	public override void OnDestroy()
	{
		if (runSound != null) {
			game.audioManager.StopSound (runSound.sound.name);
		}

		game.scheduleService.secondsTimer.OnInterval -= OnSecond;

		// Destroys each Papillon and stops its coroutine before the list is cleared.
		foreach (Papillon p in papillons)
		{
			DestroyPapillon(p);
		}
		papillons.Clear();
		drarelin.Reset();
		machineCourse.StopAnimation();
		machineCourse.speed = machineCourseDefaultSpeed;
		drarelin.speed = drarelinDefaultSpeed;
		
		base.OnDestroy();
	}
}

public class BigHitTextAnim
{
	public System.Collections.IEnumerator coroutine;
	public GameObject gameObject;
	public bool done;
}

public class Papillon
{
	public GameObject gameObject;
	public int cpsToGet;
	public PapillonDef bonus;
	public System.Collections.IEnumerator coroutine;
	public bool clickable;
	/// <summary>
	/// -1 means no finger holds this Papillon.
	/// </summary>
	public int fingerId = -1;
	public float fingerTimer = 0;
	public bool done;
}
}
