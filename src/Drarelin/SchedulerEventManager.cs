/*
 * Loads health-success and advice popup events from game data, sorts the ones that match the
 * current country into lists by trigger mode, and decides which of them to show as popups.
 * ClassifyEvents runs once the game has loaded and again on each localization change.
 * EvaluateEvents refreshes the static ConditionArgument values and runs each list through its own
 * selection rule, and TriggerActionEvent does the same for button-driven events. Each shown popup
 * carries its event back to OnPopupComplete, which records it in a seen-event history. SaveData
 * stores that history as JSON in eventHistoryIds, LoadData reads it back, and the seen flags it
 * restores filter later evaluations.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Drarelin
{
	/// <summary>
	/// 16 Juil. 2015
	/// This class takes GameEvents and handles their life cycle (trigger when necessary, keep track of old events)
	/// </summary>
	[System.Serializable]
	public class SchedulerEventManager : IDisposable
	{
		/// <summary>
		/// The static constructor fills this map with the condition argument name that each
		/// action's events must carry; ActionEventName.NULL has no entry.
		/// </summary>
		public static Dictionary<ActionEventName, string> ActionEventArgumentNames;
		public const string ECONOMY_ARGNAME = "economy_euro";
		public const string INDEPENDANCEDAY_ARGNAME = "independance_day";
		
		public const string PLAYER_AGE = "player_age";
		public const string PLAYER_PROFILE = "player_profil";

		public GameController game;
		public SchedulerService service;
		public SchedulerEventHistory schedulerEventHistoryIndices;

		/// <summary>
		/// Holds the JSON form of schedulerEventHistoryIndices, written by SaveData and parsed by
		/// LoadData.
		/// </summary>
		[SaveableProperty("seenEventIds", null, SaveablePropertyDestination.ALL)]
		public string eventHistoryIds;
		bool dataLoaded = false;
		
		List<GameDataEvent> allEvents = new List<GameDataEvent>();
		
		List<GameDataEvent> eventGC = new List<GameDataEvent>();
		
		//list of events, at launch we classify them
		public List<PopupEventData> randomEvents = new List<PopupEventData>();
		public List<PopupEventData> modeDEvents = new List<PopupEventData>();
		public List<PopupEventData> realDateEvents = new List<PopupEventData>();
		public List<PopupEventData> anyAtLaunch = new List<PopupEventData>();
		public List<PopupEventData> userActionEvents = new List<PopupEventData>();
		/// <summary>
		/// economyEvents and cigNotSmokedEvents are MODE_F subsets, and their events also go into
		/// anyAtLaunch.
		/// </summary>
		public List<PopupEventData> economyEvents = new List<PopupEventData>();
		public List<PopupEventData> cigNotSmokedEvents = new List<PopupEventData>();
		public List<PopupEventData> successEvents = new List<PopupEventData>();
		/// <summary>
		/// EvaluateEvents rebuilds this list as the success events already seen.
		/// </summary>
		public List<PopupEventData> validSuccessEvents = new List<PopupEventData>();
		
		//IMPORTANT: never Save virtual date in the schedulerEventManager, it is saved in schedulerService

		public SchedulerEventManager (SchedulerService s)
		{
			service = s;
			game = GameController.instance;
			
			schedulerEventHistoryIndices = new SchedulerEventHistory();
			
			// Classification waits for the game to load, because ClassifyEvents reads game data
			// and the seen history.
			game.OnGameLoaded.AddEventListener(OnGameLoaded, 0);
		}

		public void CleanHistory()
		{
			// Only the stored history is emptied; seen flags already set on the loaded event
			// objects are left as they are.
			schedulerEventHistoryIndices.Clear();
			schedulerEventHistoryIndices.isDirty = true;
		}

		public bool ForcePopup( SchedulerEventType type, int id)
		{
			Debug.Log("ForcePopup "+type+" looking for random in allEvents "+allEvents.Count);
			if(id<0)
			{
				// The copy is shuffled and the first match is taken, so a negative id shows a
				// random popup of the given type; this path returns false even when a popup is
				// shown.
				List<GameDataEvent> fullList = new List<GameDataEvent>(allEvents);
				fullList.Shuffle();
				List<GameDataEvent> filterList = fullList.Where(x=>x.eventType == type && x is PopupEventData).ToList();
				if(filterList.Count>0)
				{
					PopupEventData evToTrigger =((PopupEventData)filterList[0]);
					TriggerGameEventPopups( evToTrigger );
				}else{
					Debug.LogWarning("[SchedulerEventManager] error finding random event popup.");
				}
				return false;
			}else{
				Debug.Log("ForcePopup "+type+" looking in allEvents for id"+id);
				// With a non-negative id, this returns true only when an event of that type and id
				// exists and is a PopupEventData.
				foreach(GameDataEvent e in allEvents)
				{
					if(e.eventType == type && e.id == id)
					{
						if(e is PopupEventData)
						{
							TriggerGameEventPopups((PopupEventData)e);
							//we dont mark forced event is seen otherwise it win't repop later on
							return true;	
						}else{
							Debug.LogWarning("[SchedulerEventManager] Found event but it's not a PopupEventData. "+e);
						}
						
					}
				}
			}
			return false;
		}
		
		public void ClearAllLists()
		{
			//empty all lists
			allEvents.Clear();
			eventGC.Clear();
			cigNotSmokedEvents.Clear();
			modeDEvents.Clear();
			anyAtLaunch.Clear();
			randomEvents.Clear();
			realDateEvents.Clear();
			economyEvents.Clear();
			userActionEvents.Clear();
			successEvents.Clear();
			validSuccessEvents.Clear();
		}
		
		private void OnGameLoaded()
		{
			//listen to locales change
			LangService.instance.OnAnyLocalizationChange.AddEventListener(ReloadData, 0);
			ClassifyEvents();
		}
		
		public void ReloadData()
		{
			ClassifyEvents();
			//reload events accordingly
			//trigger popup SHOULD BE SET TO false (only reload cached values)
			EvaluateEvents(false);
		}
		
		public List<PopupEventData> GetLaunchEvents()
		{
			return ClassifyEvents();
		}

		public List<PopupEventData> ClassifyEvents()
		{
			//empty all lists
			ClearAllLists();

			//from data
			List<PopupEventData> eventList= GameDataManager.instance.gameData.healthSuccesses.Concat(GameDataManager.instance.gameData.advices).ToList();
			int seenCt = 0;
			// This first pass marks seen events across the whole list, including events the
			// country filter then skips.
			if(schedulerEventHistoryIndices!=null) {
				//find out which is not locked, now that we need to exclude locked events belonging to other country, we cannot optimize that way
				foreach(PopupEventData p in eventList)
				{
					if (schedulerEventHistoryIndices.ContainsEvent(p.eventType, p.id))
					{
						p.seen = true;
						seenCt++;
					}
				}
			}
			Debug.LogWarning("PopupEventData that are seen: "+seenCt);
			foreach(PopupEventData p in eventList)
			{
				//step 0- exclude popup for other countries
				if(!p.CountryFilterMatchesCurrentCountry())
				{
					continue;
				}
				// The first call initializes the event; later calls, such as ReloadData after a
				// locale change, only retranslate it.
				if(!p.isInitialized) //init and translate
				{ 
					p.Initialize();
				}else{
					p.Translate();
				}
				//classification
				switch(p.triggerType)
				{
				// Modes A, B and C go to randomEvents, which EvaluateEvents looks at only on a new
				// real day and only for Conseil events.
				case SchedulerEventTriggerType.MODE_A:
				case SchedulerEventTriggerType.MODE_B:
				case SchedulerEventTriggerType.MODE_C:
					randomEvents.Add(p);
					break;
				// MODE_D success events go to successEvents instead.
				case SchedulerEventTriggerType.MODE_D:
					if(p.eventType == SchedulerEventType.Success)
					{
						successEvents.Add(p);
						
					}else{
						modeDEvents.Add(p);
					}
					break;
				case SchedulerEventTriggerType.MODE_E:
					//date specific, type conseil
					realDateEvents.Add(p);
					break;
				// A MODE_F success leaves the switch early and stays out of anyAtLaunch. Economy
				// and cigarette events are added both to their own list and to anyAtLaunch. The
				// economy check comes first, so an economy event never lands in
				// cigNotSmokedEvents.
				case SchedulerEventTriggerType.MODE_F:
					
					//any (can be any) (type success)
					if(p.eventType == SchedulerEventType.Success)
					{
						successEvents.Add(p);
						break;
					}else if(p.IsEconomyEvent()){
						economyEvents.Add(p);
					}else if(p.NumCigNotSmoked()){
						cigNotSmokedEvents.Add( p );
					}
					anyAtLaunch.Add( p );
					break;
				// MODE_G events are shown only through TriggerActionEvent.
				case SchedulerEventTriggerType.MODE_G:
					userActionEvents.Add(p);
					break;
				}
				
				if(schedulerEventHistoryIndices!=null && schedulerEventHistoryIndices.ContainsEvent( p.eventType, p.id))
				{
					p.seen = true;
				}

				// allEvents holds every classified event of the current country, and ForcePopup
				// searches it.
				allEvents.Add(p);
				
			}//evtForeach

			return eventList;
		}
		
		public void UpdateConditionArguments()
		{
			//update cached condition arguments here
			ConditionArgument.startDate = game.playerProfileService.profileData.startSevrageDate.ToLocalTime();
			ConditionArgument.currentVirtualDate= game.scheduleService.GetVirtualDate(true);
			// Example: 5 saved per day over 10 real days gives 50.
			ConditionArgument.economy = game.playerProfileService.profileData.moneySavedPerDay * game.scheduleService.GetRealDaysPassed(true);
			ConditionArgument.playerAge = game.playerProfileService.profileData.GetAge();
			// The enum value is shifted by one, so its first member becomes 1.
			ConditionArgument.smokerProfile = (int)game.playerProfileService.profileData.smokerProfile+1;
			ConditionArgument.cigarettesNotSmoked = (int)game.scheduleService.GetCigarettesNotSmoked ();
			int currentDay = DateTime.Now.Day;
			int currentMonth = DateTime.Now.Month;
			
			DateTime playerBirthday = game.playerProfileService.profileData.birthDate;
			// Only day and month are compared, so the flag is true on the birthday in every year.
			ConditionArgument.isPlayerBirthday = playerBirthday.Day==currentDay && playerBirthday.Month == currentMonth;
			ConditionArgument.currentExactDate = game.scheduleService.GetLOCALTime();
		}

		public void EvaluateEvents( bool triggerPopups, Action<UIPopupData> onComplete = null, bool useCachedValues = false)
		{
			// The passes run in a fixed order: successes, MODE_F, MODE_D, economy, cigarettes not
			// smoked, real dates, and on a new real day the random advices. Each pass can enqueue
			// its own popup, so one call can queue several.
			UpdateConditionArguments();

			SchedulerService scheduler =game.services.GetService<SchedulerService>(true); 
			double euro =scheduler.GetEconomy(); 
			double day = scheduler.GetVirtualDaysPassed(true);

			//economic special (not going through matrix, one by one, most recent step only)
			PopupEventData eventToTrigger = null;

			Debug.LogWarning ("[SchedulerEventManager] POPUP EVENTS. SUCCESS = " + successEvents.Count);

			//verif every succes event
			validSuccessEvents.Clear();
			List<PopupEventData> craquableSuccess = new List<PopupEventData>();
			// Successes already seen count as valid; an unseen one is kept only when its condition
			// holds.
			foreach(PopupEventData p in successEvents)
			{
				if(p.seen)
				{
					validSuccessEvents.Add(p);
				}else{
					if(p.EvaluateCondition(useCachedValues, false))
					{
						craquableSuccess.Add(p);
					}
				}
			}

			eventToTrigger = null;
			int maxid =0;
			// The highest id wins. Because maxid starts at 0, an event with id 0 or below is never
			// chosen. With ids 3, 7 and 5 qualifying, 7 is shown.
			for(int i=0; i < craquableSuccess.Count; ++i)
			{
				PopupEventData p = craquableSuccess[i];
				if(p.id > maxid)
				{
					eventToTrigger = p;
					maxid = p.id;
				}
			}

			if(triggerPopups && eventToTrigger!=null)
			{
				TriggerGameEventPopups( eventToTrigger );
			}

			Debug.LogWarning("[SchedulerEventManager] warning, success sont pas forcement a montrer");
			// Only when popups are triggered: a success whose condition holds is kept for the next
			// evaluation that can show it.
			if(triggerPopups)
			{
				// Every qualifying success is recorded, shown or not; with ids 3, 7 and 5, only 7
				// appears, and later evaluations skip 3 and 5.
				foreach(PopupEventData ev in craquableSuccess)//mark all as seen, eveyone appers only once
				{
					MarkEventAsSeen(ev);
				}
			}

			//all events except date specific conseils (when at least a new day or one step psssed)
			eventToTrigger = null;
			//categorie all triggerable event mode F
			List<PopupEventData> craquableEventsF = new List<PopupEventData>();
			// Economy and cigarette events belong to anyAtLaunch, so this pick can also land on
			// one of them.
			foreach(PopupEventData p in anyAtLaunch)
			{
				if(p.seen == true)
				{
					continue;
				}
				if(p.EvaluateCondition(useCachedValues, false))
				{
					craquableEventsF.Add(p);
				}
			}
			if(triggerPopups)
			{
				eventToTrigger = PickRandomFromList(craquableEventsF, false);
			}
			if(triggerPopups && eventToTrigger!=null)
			{
				TriggerGameEventPopups( eventToTrigger );
				eventToTrigger.seen = true; // the economy and cigarette passes below skip it
			}

			// Every unseen MODE_D event whose condition holds is shown, not just one. None is
			// marked seen here; that happens only when OnPopupComplete handles a Conseil,
			// health-success or economy popup.
			foreach(PopupEventData p in modeDEvents)
			{
				//only unseen mode events
				if(p.seen)
				{
					continue;
				}
				if(triggerPopups && p.EvaluateCondition(useCachedValues, false))
				{
					TriggerGameEventPopups( p );	
				}	
			}//id foreach mode D

			eventToTrigger = null;
			List<PopupEventData> economyCraquablEvents = new List<PopupEventData>();
			foreach(PopupEventData p in economyEvents)
			{
				if(p.seen == true)
					continue;

				if(p.EvaluateCondition(useCachedValues, false))
				{
					economyCraquablEvents.Add(p);
				}
			}

			int maxid1 = 0;
			for(int i=0; i < economyCraquablEvents.Count; ++i)
			{
				PopupEventData p = economyCraquablEvents[i];
				if(p.id > maxid1)
				{
					eventToTrigger = p;
					maxid1 = p.id;
				}
			}
			
			// Qualifying economy events other than the chosen one get only the in-memory seen
			// flag, with no history entry, and this happens whether or not triggerPopups is set.
			foreach(PopupEventData e in economyCraquablEvents) { if(eventToTrigger != e) { e.seen = true; }}
			//from the successfull events, take the one with the biggest id, discard all other events
			if(triggerPopups && eventToTrigger!=null)
			{
				TriggerGameEventPopups( eventToTrigger );
			}

			//cigs not smoked
			eventToTrigger = null;
			var failCigSuccessEvents = new List<PopupEventData>();
			foreach(PopupEventData p in cigNotSmokedEvents)
			{
				if(p.seen==true)
					continue;
				if(p.EvaluateCondition(useCachedValues, false))
				{
					failCigSuccessEvents.Add(p);
				}
			}

			int maxid2 = 0;
			for(int i=0; i < failCigSuccessEvents.Count; ++i)
			{
				PopupEventData p = failCigSuccessEvents[i];
				if(p.id > maxid2)
				{
					eventToTrigger = p;
					maxid2 = p.id;
				}
			}
				
			// Same rule as the economy pass: the highest id is shown and the rest are flagged seen
			// in memory.
			foreach(PopupEventData e in failCigSuccessEvents) { if(eventToTrigger != e) { e.seen = true; }}
			
			if(triggerPopups && eventToTrigger!=null)
			{
				TriggerGameEventPopups( eventToTrigger );
			}

			//date case: self explanatory list
			eventToTrigger = null;
			List<PopupEventData> validRealDateEvents = new List<PopupEventData>();
			// Seen status isn't checked here, because PickRandomFromList with includeSeen false
			// drops seen events before it picks.
			foreach(PopupEventData e in realDateEvents)
			{
				if(e.EvaluateCondition (useCachedValues, false))
				{
						validRealDateEvents.Add(e);
				}
			}
			if (triggerPopups) {
				eventToTrigger = PickRandomFromList(validRealDateEvents, false);
				if(eventToTrigger != null) {
					TriggerGameEventPopups(eventToTrigger);
				}
			}
			if(game.scheduleService.isNewRealDay)//default case now
			{
				//randomes: "conseil" "advice"
				eventToTrigger = null;
				List<PopupEventData> validRandomEvents = new List<PopupEventData>();
				foreach(PopupEventData e in randomEvents)
				{
					if(e.EvaluateCondition (useCachedValues, false))
					{
						if(e.eventType==SchedulerEventType.Conseil)
							validRandomEvents.Add(e);
					}
				}
				if (triggerPopups) {
					eventToTrigger = PickRandomFromList(validRandomEvents, false);
					if(eventToTrigger != null) {
						// Only this advice popup receives onComplete, so a caller's callback runs
						// only when a random advice is shown and completed.
						TriggerGameEventPopups(eventToTrigger, onComplete);
					}
				}
			}
			// The history is flagged dirty after every evaluation, whether or not anything
			// changed.
			EventHistoryIndicesDirty();
		}//EvaluateEvents

		public void ReccurringEventsCheck()
		{
		}

		public void TriggerActionEvent(ActionEventName name, Action<UIPopupData> onComplete = null)
		{
			UpdateConditionArguments();

			string argName = string.Empty;
			// An action with no mapped argument name, such as NULL, triggers nothing.
			if(ActionEventArgumentNames.TryGetValue(name, out argName) && !string.IsNullOrEmpty(argName))
			{

				if(userActionEvents.Count > 0)
				{
					List<PopupEventData> validEvents = new List<PopupEventData>();
					
					foreach(PopupEventData e in userActionEvents)
					{
						if(e.HasArgument(argName))
						{
							validEvents.Add(e);
						}
					}
					// The pick comes before any condition check, so nothing is shown if the chosen
					// event fails its condition, even when another event would qualify.
					PopupEventData randomEvent = PickRandomFromList(validEvents);

					if (randomEvent != null)
					{
						// The argument is set to 1 on the chosen event before its condition is
						// evaluated with fresh values.
						randomEvent.SetArgumentValue(argName, 1);

						if(randomEvent.EvaluateCondition(false, false))
						{
							switch(randomEvent.eventType)
							{
							case SchedulerEventType.Conseil:
								TriggerGameEventPopups(randomEvent, onComplete);
								break;
							// Success events reached here show no popup.
							case SchedulerEventType.Success:
								break;
							}
						}
					}
					validEvents.Clear();
				}
			}
			EventHistoryIndicesDirty();
		}

		/// <summary>
		/// 10 Aug. 2015
		/// Take one random item from list and return it
		/// </summary>
		/// <returns>The random from list.</returns>
		/// <param name="list">List.</param>
		private PopupEventData PickRandomFromList(List<PopupEventData> list, bool includeSeen = true)
		{
			// Random.Range with integers excludes its upper bound, so the index runs from 0 to
			// Count-1. An empty list, or one with only seen events, yields null.
			if(includeSeen)
			{
				if(list.Count > 0)
				{
					return list[UnityEngine.Random.Range(0, list.Count)];
				}
				else
				{
					return null;
				}
			}else{
				List<PopupEventData> validList = list.Where(sed=>!sed.seen).ToList();
				
				if(validList.Count > 0)
				{
					return validList[UnityEngine.Random.Range(0, validList.Count)];
				}else return null;
			}
		}

		public void TriggerGameEventPopups(GameDataEvent gameEventData, Action<UIPopupData> onComplete = null)
		{

			UIPopupData uiPopupData = new UIPopupData();
			bool isEconomyEvent = false;
			// An event counts as economy by carrying the economy argument; OnPopupComplete uses
			// this flag to mark it seen whatever its type.
			if(gameEventData.HasArgument(ECONOMY_ARGNAME))
			{
				isEconomyEvent = true;
			}

			// The event, the economy flag and the callback travel with the popup in this order;
			// OnPopupComplete unpacks only arrays of exactly three entries.
			object[] data = new object[3];
			data[0] = gameEventData;
			data[1] = isEconomyEvent;
			data[2] = onComplete;
			
			// Event types other than Conseil, Success and GameSuccess keep PopupType.None, no
			// sound and no button label.
			PopupType popType = PopupType.None;
			SoundName sn = SoundName.UNDEFINED;

			if(gameEventData.eventType == SchedulerEventType.Conseil)
			{
				uiPopupData.shareable = true;
				popType = PopupType.Conseil;
				uiPopupData.btn1Label = "pop.conseil.btn".Translate();
			}else if(gameEventData.eventType == SchedulerEventType.Success)
			{
				uiPopupData.shareable = true;
				popType = PopupType.HealthSuccess;
				sn = SoundName.POPUP_SUCCES;
				uiPopupData.btn1Label ="pop.succes.btn".Translate();
			}
			else if(gameEventData.eventType == SchedulerEventType.GameSuccess)
			{
				uiPopupData.shareable = true;
				popType = PopupType.GameSuccess;
				sn = SoundName.POPUP_SUCCES;
				uiPopupData.btn1Label ="pop.succes.btn".Translate();
			}
			uiPopupData.shareData = new ShareData();
			
			uiPopupData.shareData.title = gameEventData.title;
			uiPopupData.shareData.message = gameEventData.message;
			uiPopupData.shareData.message2 = gameEventData.message2;
			uiPopupData.shareData.messageShare = gameEventData.messageShare;
			uiPopupData.shareData.objectID = gameEventData.id; // used to share into facebook group.
			switch(gameEventData.eventType)
			{
			case SchedulerEventType.RDV:
				uiPopupData.shareData.type = ShareType.RDV;
				break;
			case SchedulerEventType.GameSuccess:
				uiPopupData.shareData.type = ShareType.GAME_SUCCESS;
				break;
			case SchedulerEventType.Success:
				uiPopupData.shareData.type = ShareType.HEALTH_SUCCESS;
				break;
			case SchedulerEventType.Conseil:
				uiPopupData.shareData.type = ShareType.ADVICE;
				break;
			}
			
			
			uiPopupData.type = popType;
			uiPopupData.title = gameEventData.title;
			uiPopupData.message = gameEventData.message;
			uiPopupData.data = data;
			uiPopupData.soundName = sn;
			
			game.uiManager.popupManager.EnqueuePopup(uiPopupData);
			
			if(!string.IsNullOrEmpty(gameEventData.message2))
			{
				// A second message becomes a second popup that shares the same data array but has
				// no share data, sound or button label.
				uiPopupData = new UIPopupData();
				uiPopupData.type = popType;
				uiPopupData.title = gameEventData.title;
				uiPopupData.message = gameEventData.message2;
				uiPopupData.data = data;
				game.uiManager.popupManager.EnqueuePopup(uiPopupData);
			}
			
			uiPopupData.btn1Action = OnPopupComplete;
		}
		
		void OnPopupComplete(UIPopupData popupData)
		{
			object[] data = (object[])popupData.data;
			int id = -1;
			if(data!=null && data.Length == 3 )
			{
				GameDataEvent gameEventData = (GameDataEvent)data[0];
				id = gameEventData.id;
				bool isEconomyEvent = (bool)data[1];

				Action<UIPopupData> onComplete = (Action<UIPopupData>)data[2];
				// A GameSuccess popup is recorded as seen only when it carries the economy
				// argument.
				if(popupData.type==PopupType.Conseil || popupData.type==PopupType.HealthSuccess || isEconomyEvent)
				{
					if(data[0] is PopupEventData)
					{
						MarkEventAsSeen((PopupEventData)data[0]);
					}
				}
				if(onComplete!=null)
				{
					onComplete(popupData);
				}
			}
		}

		/// <summary>
		/// 17 Août. 2015
		/// Add the event's id to the list of known seen elements. Only useful for event that can be shared really.
		/// </summary>
		/// <param name="e">E.</param>
		public void MarkEventAsSeen(PopupEventData e)
		{
			e.seen = true;
			// Registers the event in the history and flags it dirty, so the next SaveData writes
			// it.
			schedulerEventHistoryIndices.RegisterEventAsSeen(e,false);
			EventHistoryIndicesDirty();
		}
		
		public void EventHistoryIndicesDirty()
		{
			schedulerEventHistoryIndices.isDirty = true;
		}

		public void LoadData()
		{
			// After this call eventHistoryIds holds what SaveData last stored; if it is empty, the
			// history created in the constructor is kept.
			game.save.saveData.GetForObject( this);
			if(!string.IsNullOrEmpty(eventHistoryIds))
			{
				schedulerEventHistoryIndices = Newtonsoft.Json.JsonConvert.DeserializeObject <SchedulerEventHistory>(eventHistoryIds);
			}else{
				Debug.LogWarning("[SchedulerEventManager] eventHistoryIds empty or null");
			}
			dataLoaded = true;
		}
		
		public void SaveData()
		{
			// The history is serialized into eventHistoryIds before SetFromObject, so the saved
			// value includes it.
			eventHistoryIds = Newtonsoft.Json.JsonConvert.SerializeObject(schedulerEventHistoryIndices);
			game.save.saveData.SetFromObject( this);
		}

		public void Dispose()
		{
			// Removes the localization listener added in OnGameLoaded.
			LangService.instance.OnAnyLocalizationChange.RemoveEventListener(ReloadData);
			eventGC.Clear();
		}

		public enum ActionEventName
		{
			NULL,
			BTN_HELP,
			BTN_CRAQUAGE,
			CRAVING_END
		}

		static SchedulerEventManager()
		{
			// Runs once, before the type is first used, so the map is ready for
			// TriggerActionEvent.
			ActionEventArgumentNames = new Dictionary<ActionEventName, string>();
			ActionEventArgumentNames.Add(ActionEventName.BTN_CRAQUAGE, "craquage_button");
			ActionEventArgumentNames.Add(ActionEventName.BTN_HELP, "help_button");
			ActionEventArgumentNames.Add(ActionEventName.CRAVING_END, "craving_end");
		}
	}

} // namespace Drarelin
