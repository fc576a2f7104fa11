/*
 * Runs the Peche activity through a MiniStateMachine added to the same GameObject, starting at
 * PecheStateIntro with this behaviour as the states' first argument. Touches go to the current
 * state when it is a PecheState, and a tap in a Ferrage state also fills the jauge. SETUPWINRAR
 * picks the catch and sizes the jauge from difficulty; setCoinsGains starts a payout that
 * PlayUpdate spreads over 1.5 to 3.5 s after the throw while a Pose state is current, flushing to
 * PecheService every 0.1 s.
 */
using System;
using System.Linq;
using UnityEngine;
using HedgehogTeam.EasyTouch;
using QuickFSM;
using UnityEngine.UI;
using Newtonsoft.Json;
using Drarelin;

public class PecheBehaviour:ActivityBehaviour
{
	public PecheService pecheService;
	public PecheGameObject pecheGameObject;
	public PecheLD ld;
	public PecheUI pecheUI;
	public float fishWeight;
	protected bool hasClick = false;

	public double lastFishPrice;
	public double lastFishPriceNotAdded; //if we lost our fish we need to know how much we'll lose
	protected float lastThrowTime;
	protected double totalAdded = 0;
	protected float lostClick = 0;

	public MiniStateMachine states;
	public object[] statesDefaultArgs;
	private float lastUpdate;
	private int count = 0;

	public PecheWinnableObject lastWinnableObject;
	public GameObject wonObjectInSubObject;
	public GameObject shine;

	public override void Init(ActivityManager mngr)
	{
		createSubObjectOnInit = true;
		subObjectDistanceToCamera = 1;
		statesDefaultArgs = new object[]{this};
		states = gameObject.AddComponent<MiniStateMachine>();
		base.Init(mngr);

		LoadActivityUI("PecheUI");
		pecheUI = (PecheUI) activityUI;
		pecheUI.ResetUI();

		pecheService = (PecheService)mngr.activityService;
		pecheGameObject = (PecheGameObject) mngr.activityObject;
		ld = (PecheLD) mngr.activityLDParams;

		pecheGameObject.Init();
		pecheService.ResetActivityMultiplier();
		// No upper bound on the activity multiplier during this activity.
		pecheService.maxActivityMultiplier = Double.MaxValue;
		
		// Hidden for the activity and shown again in OnDestroy.
		this.drarelin.gameObject.SetActive(false);

		states.SwitchState<PecheStateIntro>(statesDefaultArgs);
	}

	public override void Start()
	{
		commonActivityUI.barUI.currentGameMultContainer.gameObject.SetActive(false);
		commonActivityUI.barUI.gamePicto.sprite = commonActivityUI.activityPicto[1];
		commonActivityUI.barUI.gameTimer.value = 0;
		commonActivityUI.barUI.jauge.value = 0;
	}
	
	public override void OnDestroy()
	{
		UnityEngine.Object.DestroyImmediate(states);
		this.drarelin.gameObject.SetActive(true);

		pecheGameObject.Exit();
		base.OnDestroy();
	}

	public void setCoinsGains(double gains)
	{
		lastFishPrice = gains;
		// Start of the payout window read by PlayUpdate.
		lastThrowTime = Time.fixedTime;
		lastFishPriceNotAdded = gains;
	}

	public override void PlayUpdate()
	{
		base.PlayUpdate();

		if (game.freezGame)
		{
			// Shifting the throw time by each frozen frame resumes the payout window where it
			// paused.
			lastThrowTime += Time.deltaTime;
			return;
		}

		commonActivityUI.barUI.gameTimer.value -= Time.deltaTime;

		// True roughly on the first frame after each whole second; one activity second counts only
		// if a tap came since the last.
		if (Time.fixedTime % 1f < Time.deltaTime)
		{
			if (hasClick)
			{
				hasClick = false;
				pecheService.onAcitivityTime ++;
			}
		}

		// Matches the state by type name, so any state whose name contains Pose pays out.
		if (states.GetCurrentState().ToString().Contains("Pose"))
		{
			if (lastThrowTime + 3.5f > Time.fixedTime && lastThrowTime + 1.5f < Time.fixedTime)
			{
				// The curve is sampled on the 0 to 2 s elapsed in the window; price 100 and curve
				// value 0.5 give a rate of 50 per second.
				double gainMultiplier = Mathd.Lerp(0, lastFishPrice, pecheGameObject.moneyCountEvolution.Evaluate(Time.fixedTime - 1.5f - lastThrowTime));
				totalAdded += gainMultiplier * Time.deltaTime;

				if (lastUpdate + 0.1 < Time.time)
				{
					// lastFishPriceNotAdded is what remains unpaid; the label shows it floored at
					// 0.
					lastFishPriceNotAdded -= totalAdded;
					//Set coin gain
					pecheService.ManualIncrement(totalAdded);
					commonActivityUI.coinRateText.text = NumberFormat.formatBigNumber(coinPerSecond + totalAdded, 2, 3);
					pecheUI.gainText.text = NumberFormat.formatBigNumber(lastFishPriceNotAdded < 0 ? 0 : lastFishPriceNotAdded, 2, 3);
					totalAdded = 0;
					lastUpdate = Time.time;
				}

				count++;
			}
			else
			{
				// Flushes any amount accumulated since the last 0.1 s update once the window ends.
				if (totalAdded != 0)
				{
					pecheService.ManualIncrement(totalAdded);
					totalAdded = 0;
				}
				commonActivityUI.coinRateText.text = NumberFormat.formatBigNumber(coinPerSecond, 2, 3);
			}
		}
		else
		{
			commonActivityUI.coinRateText.text = NumberFormat.formatBigNumber(coinPerSecond, 2, 3);
		}
	}


	public override void OnGainChange()
	{
		base.OnGainChange();
		
		if (states.GetCurrentState<PecheStateFerrage>() != null)
		{
			pecheUI.multiplierText.text = "x " + pecheService.ActivityMultiplier;
		}
	}

	protected override void OnTouchDown(Gesture gesture)
	{
		base.OnTouchDown(gesture);

		if (states.GetCurrentState().ToString().Contains("Ferrage"))
		{
			this.commonActivityUI.barUI.jauge.value++;
		}

		MiniState st = states.GetCurrentState();

		hasClick = true;
		if(st != null && st is PecheState)
		{
			((PecheState)st).OnTouchDown(gesture);
		}

	}

	protected override void OnTouchUp(Gesture gesture)
	{
		base.OnTouchUp(gesture);
		MiniState st = states.GetCurrentState();
		if(st != null && st is PecheState)
		{
			((PecheState)st).OnTouchUp(gesture);
		}
	}

	public void SETUPWINRAR()
	{
		if (pecheService.ActivityMultiplier > 1)
		{
			// A multiplier above 1 yields a fish, otherwise a useless object.
			lastWinnableObject = SETUPWINRAR(PecheWinnableObject.Type.FISH);
		}
		else
		{
			lastWinnableObject = SETUPWINRAR(PecheWinnableObject.Type.USELESS);
		}
	}
	
	public PecheWinnableObject SETUPWINRAR(PecheWinnableObject.Type pwotype)
	{
		PecheWinnableObject winnableObject = ld.GetWinnableObject(pwotype);

		if (winnableObject == null)
		{
			Debug.LogError("[PecheBehaviour] can't find winnable object of type "+pwotype.ToString()+" in LD.");
			// Callers get null and lastWinnableObject becomes null, which makes SHOW_WON_OBJECT
			// return false.
			return null;
		}

		pecheGameObject.CleanFishContainer();

		int i = UnityEngine.Random.Range(0, winnableObject.prefabs.Count);
		GameObject item = GameObject.Instantiate(winnableObject.prefabs[i]);
		item.name = "THAT THING THAT GOT CAUGHT !";
		item.transform.SetParent(pecheGameObject.fishContainer.transform, false);
		item.transform.localScale = Vector3.one;
		item.transform.localRotation = Quaternion.identity;
		item.transform.localPosition = Vector3.zero;

		// Difficulty ratio from activity seconds; Mathf.Lerp clamps it to [0, 1].
		lostClick = Mathf.Lerp(winnableObject.losingClickEasy, winnableObject.losingClickHard, pecheService.onAcitivityTime/ld.difficultyTimerMaxValue);
		float fishClickPerSecond = Mathf.Lerp(winnableObject.clickPerSecEasy, winnableObject.clickPerSecHard, pecheService.onAcitivityTime/ld.difficultyTimerMaxValue);

		// Jauge target is taps per second times time out of water: rates 4 to 8 and times 3 to 5
		// at ratio 0.5 give 6 * 4 = 24.
		commonActivityUI.barUI.jauge.maxValue = fishClickPerSecond * Mathf.Lerp(winnableObject.TimerOutWaterEasy, winnableObject.TimerOutWaterHard, pecheService.onAcitivityTime/ld.difficultyTimerMaxValue);
		commonActivityUI.barUI.jauge.value = 0;

		return winnableObject;
	}

	public bool SHOW_WON_OBJECT()
	{
		if (lastWinnableObject == null)
		{
			return false;
		}

		// Picked independently of the prefab used in SETUPWINRAR, so it can differ when several
		// prefabs exist.
		int i = UnityEngine.Random.Range(0, lastWinnableObject.prefabs.Count);
		GameObject item = GameObject.Instantiate(lastWinnableObject.prefabs[i]);
		item.transform.SetParent(subObject.transform, false);
		item.transform.localScale = Vector3.one;
		// Uses fishWeight as last set by setFishWeight; before any call it is 0.
		item.transform.localScale = Vector3.one * getFishWeight();

		wonObjectInSubObject = item;

		shine = GameObject.Instantiate(pecheUI.shine);
		shine.transform.SetParent(subObject.transform, false);
		shine.transform.localPosition = new Vector3(0, 0, 0.5f);

		return true;
	}

	public float getFishWeight()
	{
		return fishWeight;
	}

	public void setFishWeight()
	{
		// Requires lastWinnableObject to be set; the scale moves from fishScale.x toward
		// fishScale.y as difficulty rises.
		fishWeight =
			Mathf.Lerp(lastWinnableObject.fishScale.x, lastWinnableObject.fishScale.y,
				pecheService.onAcitivityTime / ld.difficultyTimerMaxValue);
	}
}
