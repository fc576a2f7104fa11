using UnityEngine;
using HedgehogTeam.EasyTouch;
using QuickFSM;

/// <summary>
/// Base of the fishing states; args[0] is the PecheBehaviour. time counts the seconds spent in
/// the state while the game is not frozen.
/// </summary>
public class PecheState : MiniState
{
	protected PecheBehaviour peche;
	protected float time;

	public override void Initialize()
	{
		base.Initialize();
		peche = (PecheBehaviour)args[0];
		time = 0;
	}

	public override void Update()
	{
		base.Update();
		if (!Drarelin.GameController.instance.freezGame) { time += Time.deltaTime; }
	}

	protected bool frozen { get { return Drarelin.GameController.instance.freezGame; } }

	/// <summary>0 at the start of play, 1 once difficultyTimerMaxValue seconds were played.</summary>
	protected float difficulty
	{
		get { return Mathf.Clamp01(peche.pecheService.onAcitivityTime / peche.ld.difficultyTimerMaxValue); }
	}

	/// <summary>Takes the last catch off the screen, with its shine and texts.</summary>
	protected void ClearCatch()
	{
		if (peche.wonObjectInSubObject != null) { Object.Destroy(peche.wonObjectInSubObject); }
		if (peche.shine != null) { Object.Destroy(peche.shine); }
		peche.wonObjectInSubObject = null;
		peche.shine = null;
		peche.pecheUI.ResetUI();
	}

	public virtual void OnTouchDown(Gesture gesture)
	{
	}

	public virtual void OnTouchUp(Gesture gesture)
	{
	}
}
