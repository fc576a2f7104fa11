using UnityEngine;

/// <summary>
/// The catch is landed and shown, weighed by difficulty. Its price (GetFishCost, times the
/// multiplier) is paid out by PecheBehaviour while this state lasts; after payoutTime seconds the
/// line goes back in the water.
/// </summary>
public class PecheStatePose : PecheState
{
	const float payoutTime = 4f;

	public override void Initialize()
	{
		base.Initialize();
		PecheWinnableObject caught = peche.lastWinnableObject;
		peche.pecheGameObject.CleanFishContainer();
		peche.setFishWeight();
		peche.SHOW_WON_OBJECT();

		double price = peche.pecheService.CalculateManualGain(peche.ld.GetFishCost(caught, difficulty));
		peche.setCoinsGains(price);
		peche.pecheUI.gainText.text = NumberFormat.formatBigNumber(price, 2, 3);
		peche.pecheUI.weightText.text = Mathf.Pow(peche.getFishWeight(), caught.weightExposant).ToString("0.00");
	}

	public override void Update()
	{
		base.Update();
		if (time >= payoutTime)
		{
			if (peche.wonObjectInSubObject != null) { Object.Destroy(peche.wonObjectInSubObject); }
			if (peche.shine != null) { Object.Destroy(peche.shine); }
			peche.lastWinnableObject = null;
			machine.SwitchState<PecheStateIntro>(peche.statesDefaultArgs);
		}
	}
}
