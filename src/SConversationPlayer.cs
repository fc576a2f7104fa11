using System;
using System.Collections.Generic;
using UnityEngine;
using HedgehogTeam.EasyTouch;
using Drarelin;

/// <summary>
/// Plays story elements one after the other, line by line: a tap (or Next) moves to the next
/// line. OnNewStoryElement and OnNewLine tell the view what to show; the callback given to Play
/// runs after the last line.
/// </summary>
public class SConversationPlayer : MonoBehaviour
{
	public List<StoryElementData> storyElements = new List<StoryElementData>();
	public bool verbose;

	public Action<StoryElementData> OnNewStoryElement;
	public Action<SConversationLine> OnNewLine;

	private int elementIndex;
	private int lineIndex;
	private bool playing;
	private Action onComplete;

	public bool isPlaying { get { return playing; } }
	public StoryElementData currentElement { get { return playing ? storyElements[elementIndex] : null; } }
	public SConversationLine currentLine { get; private set; }

	public void Play(Action onComplete = null)
	{
		this.onComplete = onComplete;
		elementIndex = 0;
		lineIndex = -1;
		playing = true;
		EasyTouch.On_SimpleTap -= OnTap;
		EasyTouch.On_SimpleTap += OnTap;
		if (storyElements.Count > 0) { EnterElement(); }
		Next();
	}

	/// <summary>Shows the next line, going on to the next element when this one is done.</summary>
	public void Next()
	{
		if (!playing) { return; }
		while (elementIndex < storyElements.Count)
		{
			SConversationObject conv = GetConversation(storyElements[elementIndex]);
			lineIndex++;
			if (lineIndex < conv.lines.Count)
			{
				currentLine = conv.lines[lineIndex];
				if (verbose) { Debug.Log("[SConversationPlayer] " + currentLine); }
				if (OnNewLine != null) { OnNewLine(currentLine); }
				return;
			}
			elementIndex++;
			lineIndex = -1;
			if (elementIndex < storyElements.Count) { EnterElement(); }
		}
		Finish();
	}

	public void Stop()
	{
		playing = false;
		currentLine = null;
		EasyTouch.On_SimpleTap -= OnTap;
	}

	private void EnterElement()
	{
		if (verbose) { Debug.Log("[SConversationPlayer] story element " + storyElements[elementIndex].id); }
		if (OnNewStoryElement != null) { OnNewStoryElement(storyElements[elementIndex]); }
	}

	private static SConversationObject GetConversation(StoryElementData se)
	{
		SConversationObject conv = se.conversationObject;
		if (conv == null)
		{
			conv = SConversationParser.Parse(se.conversation);
			se.conversationObject = conv;
		}
		return conv;
	}

	private void Finish()
	{
		Stop();
		Action done = onComplete;
		onComplete = null;
		if (done != null) { done(); }
	}

	private void OnTap(Gesture gesture)
	{
		Next();
	}

	void OnDestroy()
	{
		EasyTouch.On_SimpleTap -= OnTap;
	}
}
