using UnityEngine;
using HedgehogTeam.EasyTouch;

/// <summary>
/// The line waits in the water for minIdleTime..maxIdleTime seconds, then a fish bites and the
/// float dunks for the fish's TimerDunk (easy to hard). Each tap during the dunk raises the
/// multiplier by one, so a catch needs at least one; then the state goes to hooking.
/// </summary>
public class PecheStateIntro : PecheState
{
	private float biteAt;
	private float dunkDuration;
	private bool biting;

	public override void Initialize()
	{
		base.Initialize();
		peche.pecheService.ResetActivityMultiplier();
		peche.pecheUI.ResetUI();
		peche.pecheGameObject.CleanFishContainer();
		biteAt = Random.Range(peche.ld.minIdleTime, peche.ld.maxIdleTime);
		PecheWinnableObject fish = peche.ld.GetWinnableObject(PecheWinnableObject.Type.FISH);
		dunkDuration = fish != null ? Mathf.Lerp(fish.TimerDunkEasy, fish.TimerDunkHard, difficulty) : 1f;
		biting = false;
	}

	public override void Update()
	{
		base.Update();
		if (frozen) { return; }
		if (!biting && time >= biteAt)
		{
			biting = true;
		}
		if (biting && time >= biteAt + dunkDuration)
		{
			machine.SwitchState<PecheStateFerrage>(peche.statesDefaultArgs);
		}
	}

	public override void OnTouchDown(Gesture gesture)
	{
		if (biting)
		{
			peche.pecheService.ActivityMultiplier++;
		}
	}
}
