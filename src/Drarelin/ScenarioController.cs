using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Drarelin
{
	/// <summary>
	/// Plays the story conversations of the game data (game.scenario): the start story, one story
	/// per unlocked activity (offered by the scenario bubble), the end story, and the tutorials.
	/// Each line of a story is shown in a popup; the next one opens when it closes. Seen stories
	/// are saved.
	/// </summary>
	public class ScenarioController
	{
		[SaveableProperty]
		public List<int> seenStoryIds = new List<int>();

		/// <summary>Activity stories waiting for a click on the scenario bubble.</summary>
		public List<StoryElementData> pendingStories = new List<StoryElementData>();

		GameController game;

		public ScenarioController(GameController game)
		{
			this.game = game;
		}

		List<StoryElementData> stories
		{
			get
			{
				GameData data = GameDataManager.instance.gameData;
				return data != null && data.stories != null ? data.stories : new List<StoryElementData>();
			}
		}

		List<StoryElementData> Unseen(SchedulerEventTriggerType trigger, Func<StoryElementData, bool> filter = null)
		{
			return stories.Where(s => s != null && s.triggerType == trigger && !seenStoryIds.Contains(s.id)
				&& s.CountryFilterMatchesCurrentCountry() && (filter == null || filter(s)))
				.OrderBy(s => s.id).ToList();
		}

		/// <summary>
		/// Prepares the stories (translation) and offers the stories of the activities already
		/// unlocked that haven't been seen.
		/// </summary>
		public void ParseConversations()
		{
			foreach (StoryElementData s in stories)
			{
				if (s != null) s.Initialize();
			}
			pendingStories.Clear();
			foreach (ActivityManager am in ActivityManager.activityManagerList.Values)
			{
				if (!am.isLocked) QueueActivityStories(am.activityName);
			}
		}

		public void TriggerStartScenario(Action onDone)
		{
			PlayAndMarkSeen(Unseen(SchedulerEventTriggerType.MODE_START), onDone);
		}

		public void TriggerEndScenario(Action onDone)
		{
			PlayAndMarkSeen(Unseen(SchedulerEventTriggerType.MODE_END), onDone);
		}

		/// <summary>An activity was unlocked: its story waits behind the scenario bubble.</summary>
		public void TriggerActivityScenario(ActivityManager am)
		{
			if (am == null) return;
			QueueActivityStories(am.activityName);
		}

		void QueueActivityStories(ActivityName activity)
		{
			foreach (StoryElementData s in Unseen(SchedulerEventTriggerType.MODE_ACT, x => x.activityId == activity))
			{
				if (!s.isInitialized) s.Initialize();
				if (!pendingStories.Contains(s)) pendingStories.Add(s);
			}
			UpdateBubble();
		}

		/// <summary>The bubble shows while a story waits, with that story's title.</summary>
		void UpdateBubble()
		{
			if (ScenarioBubble.instance == null) return;
			ScenarioBubble.instance.text.text = pendingStories.Count > 0 ? pendingStories[0].title : " ";
			ScenarioBubble.instance.SetHasScenario(pendingStories.Count > 0);
		}

		/// <summary>Plays the waiting activity stories in StateScenario.</summary>
		public void OnScenarioBubbleClick()
		{
			if (pendingStories.Count == 0) return;
			List<StoryElementData> conversation = new List<StoryElementData>(pendingStories);
			pendingStories.Clear();
			UpdateBubble();
			game.SwitchToState<StateScenario>(conversation);
		}

		/// <summary>StateScenario's conversation.</summary>
		public void StartStoryScene(List<StoryElementData> conversation, Action onDone)
		{
			PlayAndMarkSeen(conversation, onDone);
		}

		/// <summary>Ends a conversation with a flash, then calls onFadeOut.</summary>
		public void OnConversationDone(Action onFadeOut)
		{
			game.uiManager.FlashWhite();
			if (onFadeOut != null) onFadeOut();
		}

		void PlayAndMarkSeen(List<StoryElementData> conversation, Action onDone)
		{
			bool any = false;
			foreach (StoryElementData s in conversation)
			{
				if (!seenStoryIds.Contains(s.id)) { seenStoryIds.Add(s.id); any = true; }
			}
			if (any) game.SetSaveDirty(false);
			PlayConversation(conversation, onDone);
		}

		/// <summary>
		/// Shows the elements one after the other, each line of their conversation
		/// (SConversationParser) in a popup whose button shows the next, then calls onDone (at once
		/// if there are none).
		/// </summary>
		public void PlayConversation(List<StoryElementData> conversation, Action onDone)
		{
			PlayFrom(conversation, 0, 0, onDone);
		}

		void PlayFrom(List<StoryElementData> conversation, int index, int line, Action onDone)
		{
			if (conversation == null || index >= conversation.Count)
			{
				if (onDone != null) onDone();
				return;
			}
			StoryElementData story = conversation[index];
			if (!story.isInitialized) story.Initialize();
			List<SConversationLine> lines = SConversationParser.Parse(story.conversation).lines;
			if (line >= lines.Count)
			{
				PlayFrom(conversation, index + 1, 0, onDone);
				return;
			}

			UIPopupData pd = new UIPopupData();
			pd.name = "story" + story.id;
			pd.title = story.title;
			pd.message = UIPopupManager.ReplaceMessageVariables(lines[line].text);
			pd.btn1Label = "pop.story.next".Translate();
			pd.canKillOnMouseClickOut = false;
			pd.OnPopupDone = delegate (UIPopupData p) { PlayFrom(conversation, index, line + 1, onDone); };
			game.uiManager.popupManager.EnqueuePopup(pd);
		}
	}
}
