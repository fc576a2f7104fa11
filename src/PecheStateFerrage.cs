using UnityEngine;

/// <summary>
/// Hooking: the catch is set up (a fish when the multiplier is above 1), taps fill the gauge
/// (PecheBehaviour counts them), and the catch must be reeled in before the timer, set to the
/// catch's TimerOutWater (easy to hard), runs out. A full gauge lands it; otherwise it is lost.
/// </summary>
public class PecheStateFerrage : PecheState
{
	public override void Initialize()
	{
		base.Initialize();
		peche.SETUPWINRAR();
		if (peche.lastWinnableObject == null)
		{
			machine.SwitchState<PecheStateIntro>(peche.statesDefaultArgs);
			return;
		}
		var bar = peche.commonActivityUI.barUI;
		bar.gameTimer.maxValue = Mathf.Lerp(peche.lastWinnableObject.TimerOutWaterEasy, peche.lastWinnableObject.TimerOutWaterHard, difficulty);
		bar.gameTimer.value = bar.gameTimer.maxValue;
		peche.pecheUI.multiplierText.text = "x " + peche.pecheService.ActivityMultiplier;
	}

	public override void Update()
	{
		base.Update();
		if (frozen || machine.GetCurrentState() != this) { return; }
		var bar = peche.commonActivityUI.barUI;
		if (bar.jauge.value >= bar.jauge.maxValue)
		{
			machine.SwitchState<PecheStatePose>(peche.statesDefaultArgs);
		}
		else if (bar.gameTimer.value <= 0)
		{
			peche.lastWinnableObject = null;
			machine.SwitchState<PecheStateIntro>(peche.statesDefaultArgs);
		}
	}
}
