using UnityEngine;
using HedgehogTeam.EasyTouch;

/// <summary>
/// The line is cast: it waits minIdleTime..maxIdleTime seconds, then a fish bites and the float
/// dunks for the fish's TimerDunk (easy to hard). Each tap during the dunk raises the multiplier
/// by one; when the dunk ends the line is struck (hooking). Meanwhile PecheBehaviour pays out the
/// last catch, which stays shown for shownTime seconds.
/// </summary>
public class PecheStatePose : PecheState
{
	const float shownTime = 3.5f;
	private float biteAt;
	private float dunkDuration;

	public override void Initialize()
	{
		base.Initialize();
		peche.pecheService.ResetActivityMultiplier();
		peche.pecheGameObject.CleanFishContainer();
		biteAt = Random.Range(peche.ld.minIdleTime, peche.ld.maxIdleTime);
		PecheWinnableObject fish = peche.ld.GetWinnableObject(PecheWinnableObject.Type.FISH);
		dunkDuration = fish != null ? Mathf.Lerp(fish.TimerDunkEasy, fish.TimerDunkHard, difficulty) : 1f;
	}

	public override void Update()
	{
		base.Update();
		if (frozen) { return; }
		if (time >= shownTime && peche.wonObjectInSubObject != null)
		{
			ClearCatch();
		}
		if (time >= biteAt + dunkDuration)
		{
			machine.SwitchState<PecheStateFerrage>(peche.statesDefaultArgs);
		}
	}

	public override void OnTouchDown(Gesture gesture)
	{
		if (time >= biteAt)
		{
			peche.pecheService.ActivityMultiplier++;
		}
	}
}
