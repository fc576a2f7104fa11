using HedgehogTeam.EasyTouch;

/// <summary>
/// The start of fishing: the line is out of the water until a tap casts it.
/// </summary>
public class PecheStateIntro : PecheState
{
	public override void Initialize()
	{
		base.Initialize();
		peche.pecheService.ResetActivityMultiplier();
		peche.pecheUI.ResetUI();
		peche.pecheGameObject.CleanFishContainer();
	}

	public override void OnTouchDown(Gesture gesture)
	{
		machine.SwitchState<PecheStatePose>(peche.statesDefaultArgs);
	}
}
