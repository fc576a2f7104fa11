using UnityEngine;

using System.Collections;
using System.Collections.Generic;

using Drarelin;

// Helper to quickly test if the Story Player system works as expected and provides a few
// options to debug it
public class StorySceneHelper : MonoBehaviour {

	public SConversationPlayer player;

// debugging and testing
	[Header("Input test conversation string here : ")]
	public string testConversation;

	public float delay = 0.1f;

	/// <summary>
	/// Runs as a coroutine that waits delay seconds before building and playing the test
	/// conversation.
	/// </summary>
	private IEnumerator Start() {

		yield return new WaitForSeconds(delay);

		Debug.Log("[StorySceneHelper] initializing test story elements...");

		StoryElementData se = new StoryElementData();
		se.conversation = testConversation;
		se.titleKey = "testConv";
		se.messageKey = "testConvMessage";
		se.message2Key = "testConvMessage2";
		se.messageShareKey = "testConvMessageShare";
		player.storyElements.Add(se);

		// Initialize all story elements

		foreach(StoryElementData story in player.storyElements) {
			story.Initialize(); // not much to do here yet
			story.conversationObject = SConversationParser.Parse(story == se ? testConversation : story.conversation); // Initialize sets conversation to the translated messageKey
		}

		Debug.Log("[StorySceneHelper] Starting to play story...");

		player.verbose = true;
		// Assigned before Play so the first element is also logged.
		player.OnNewStoryElement = OnNewStoryElement; // reference
		player.Play(OnComplete); // we can also pass a completion callback argument

	}

	private void OnNewStoryElement(StoryElementData se) {
		Debug.Log("[StorySceneHelper] reading story element " + se.id + " lines:" + se.conversationObject.lines.Count);
	}

	private void OnComplete() {
		Debug.Log("[StorySceneHelper] Done playing.");
	}
}
