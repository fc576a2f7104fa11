/*
 * Plays the conversation passed as the first state argument, then returns to StateNavigate after
 * the scenario's conversation-done fade.
 */
using UnityEngine;
using System.Collections.Generic;
using Drarelin;

public class StateScenario : GameState
{

	public StateScenario()
	{
	}

	public override void Initialize()
	{
		base.Initialize();

		// args[0] must be a List<StoryElementData>; the cast throws otherwise.
		List<StoryElementData> conversation = (List<StoryElementData>)args[0];	
		game.scenario.StartStoryScene( conversation, OnScenarioDone );
	}


	private void OnScenarioDone()
	{
		game.scenario.OnConversationDone( OnFadeOutComplete );
	}

	private void OnFadeOutComplete()
	{
		game.SwitchToState<StateNavigate>();
	}
		
	// -------------------
	public override void Destroy()
	{
		base.Destroy();
	}
}
