using UnityEngine;

/// <summary>
/// Hooking: the catch is set up (a fish when the multiplier is above 1), taps fill the gauge
/// (PecheBehaviour counts them), and the catch must be reeled in before the timer, set to the
/// catch's TimerOutWater (easy to hard), runs out. A full gauge lands it: it is weighed and shown,
/// its price (GetFishCost, times the multiplier) is handed to PecheBehaviour, and the line is cast
/// again. Otherwise it is lost.
/// </summary>
public class PecheStateFerrage : PecheState
{
	public override void Initialize()
	{
		base.Initialize();
		ClearCatch();
		peche.SETUPWINRAR();
		if (peche.lastWinnableObject == null)
		{
			machine.SwitchState<PecheStatePose>(peche.statesDefaultArgs);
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
			Land();
		}
		else if (bar.gameTimer.value <= 0)
		{
			peche.lastWinnableObject = null;
			peche.pecheGameObject.CleanFishContainer();
			peche.pecheUI.ResetUI();
			machine.SwitchState<PecheStatePose>(peche.statesDefaultArgs);
		}
	}

	private void Land()
	{
		PecheWinnableObject caught = peche.lastWinnableObject;
		peche.pecheGameObject.CleanFishContainer();
		peche.setFishWeight();
		peche.SHOW_WON_OBJECT();

		double price = peche.pecheService.CalculateManualGain(peche.ld.GetFishCost(caught, difficulty));
		peche.setCoinsGains(price);
		peche.pecheUI.multiplierText.text = string.Empty;
		peche.pecheUI.gainText.text = NumberFormat.formatBigNumber(price, 2, 3);
		peche.pecheUI.weightText.text = Mathf.Pow(peche.getFishWeight(), caught.weightExposant).ToString("0.00");
		peche.commonActivityUI.barUI.jauge.value = 0;
		machine.SwitchState<PecheStatePose>(peche.statesDefaultArgs);
	}
}
