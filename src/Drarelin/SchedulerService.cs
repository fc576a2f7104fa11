/*
 * Tracks time elapsed since the profile's start date and turns it into a virtual day count. That
 * count drives activity unlocking, scheduled local notifications, the switch to the end state, and
 * a repeating risk-period RDV. Initialize hooks game start, app activity and a one-shot post-load
 * handler, which compares stored day counts with current ones and then installs load/save hooks
 * that keep risk periods and craquage dates as JSON in the profile. After game start, a minute
 * timer re-runs unlocking on each interval, and Update ticks the timers and saves dirty
 * scheduler-event history. Virtual days are elapsed days, shifted by dateOffset and reduced by
 * accumulated craquage penalties, clamped to [0, nbJours].
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

namespace Drarelin
{
	public class SchedulerService : Service
	{
		/// <summary>
		/// Owns the four unit timers; ticked in Update and paused while the app is inactive.
		/// </summary>
		public DateChangeTimerManager timerManager;

		public DateChangeTimer secondsTimer;
		/// <summary>
		/// Only this timer gets a subscriber here: OnMinutePassed, added in OnGameStart and removed
		/// in Destroy.
		/// </summary>
		public DateChangeTimer minuteTimer;
		public DateChangeTimer hourTimer;
		public DateChangeTimer dayTimer;

		public SchedulerService(ServiceManager serviceManager) : base (serviceManager)
		{
			OnSchedulerLoaded = new SignalDispatcher();
			riskPeriods = new RiskPeriodData();
			craquages = new DatesCraquages();
		}

		/// <summary>
		/// Day shift added to both GetUTCTime and GetLOCALTime, so every elapsed-day figure here
		/// moves with it; reset to 0 in Destroy.
		/// </summary>
		public double dateOffset = 0;
		public double lastDayDouble = 0;
		public SignalDispatcher OnSchedulerLoaded;
		public SignalDispatcher OnRDVPeriodsChange = new SignalDispatcher();
		/// <summary>
		/// Both this and OnDebugDayChange are invoked by OffsetTimeByDays with the shift in days.
		/// </summary>
		public SchedulerService.DateChangeDelegate OnDayChange;
		public SchedulerService.DateChangeDelegate OnDebugDayChange;
		public RiskPeriodData riskPeriods;
		public DatesCraquages craquages;
		public SchedulerEventManager scheduler;

		/// <summary>
		/// Set when the floored virtual day count differs from the one stored at the last launch;
		/// newVirtualDayDelta holds the difference, which is negative if the count went down.
		/// </summary>
		public bool isNewVirtualDay;
		public int newVirtualDayDelta;

		public bool isNewRealDay;
		public int newRealDayDelta;
		/// <summary>
		/// Becomes true once the first full load has dispatched OnSchedulerLoaded.
		/// </summary>
		public bool isLoaded;

		/// <summary>
		/// Created in OnGameStart and shares the riskPeriods.periods list; it is null before that,
		/// which ResetRDVPeriods checks.
		/// </summary>
		public RDV riskPeriodsRDV;
		/// <summary>
		/// Keeps OnAppActive from rebuilding notifications before OnGameStart has done the first
		/// setup.
		/// </summary>
		private bool gameHasStarted;

		public override void Initialize ()
		{
			// Must be set before base.Initialize, which looks the priority up by name.
			name = ServiceNames.Scheduler;
			base.Initialize ();
			game.OnGameStart.AddEventListener (OnGameStart, 450);
			InitTimers ();

			scheduler = new SchedulerEventManager(this);
			// One-shot: InitPostLoadData unsubscribes itself and installs the regular load/save
			// hooks.
			game.playerProfileService.OnPostLoadData += InitPostLoadData;
			game.OnAppActive.AddEventListener(OnAppActive);
		}

		/// <summary>
		/// Timers stop while the app is in the background; on return after game start,
		/// notifications are rebuilt because their dates are computed from the current time.
		/// </summary>
		void OnAppActive(object active) {

			SetTimersPaused(!game.AppIsActive);
			if (gameHasStarted) {
				SetActivityUnlockNotification (false);
				SetupRiskPeriodNotifications ();
				SetInfoNotifications ();
			}
		}

		void InitPostLoadData() {
			game.playerProfileService.OnPostLoadData -= InitPostLoadData;

			// determine if we should unlock more regions (create a pop up) when first starting the app (the OnSchedulerLoaded dispatch below)
			double previousVirtualDays = game.playerProfileService.profileData.launchVirtualDaysPassed;
			// Days are floored before comparing: stored 3.9 and current 4.1 give prevD 3, currentD
			// 4, so the delta is 1.
			int prevD = Mathf.FloorToInt((float)previousVirtualDays);
			int currentD = Mathf.FloorToInt ((float)GetVirtualDaysPassed (true));
			if (currentD != prevD) {
				isNewVirtualDay = true;
				newVirtualDayDelta = currentD - prevD;
			}

			double previousDaysReal = game.playerProfileService.profileData.realDaysPassed;
			int prevDReal = Mathf.FloorToInt((float)previousDaysReal);
			int currentDReal = Mathf.FloorToInt ((float)GetRealDaysPassed (true));
			if (currentDReal != prevDReal) {
				isNewRealDay = true;
				newRealDayDelta = currentDReal - prevDReal;
			}

			// Applies stored save data to the event manager before it loads its own data below.
			game.save.saveData.GetForObject (scheduler);

			// Run directly once for the load that has already happened, then subscribed for later
			// loads.
			PlayerProfileService_OnPostLoadData ();
			game.playerProfileService.OnPostLoadData += PlayerProfileService_OnPostLoadData;
			game.playerProfileService.OnPreSaveData += PlayerProfileService_OnPreSaveData;
		}

		void PlayerProfileService_OnPostLoadData ()
		{
			// Data is restored before OnSchedulerLoaded fires, so listeners see the loaded risk
			// periods and craquage dates.
			scheduler.LoadData ();

			LoadFromProfileData ();
			Debug.LogWarning("[SchedulerService]OnSchedulerLoaded.Dispatch");
			OnSchedulerLoaded.Dispatch();
			isLoaded = true;
		}

		/// <summary>
		/// Runs before each profile save so the day counts and JSON written into profileData are
		/// current.
		/// </summary>
		void PlayerProfileService_OnPreSaveData ()
		{
			scheduler.SaveData ();

			SaveToProfileData ();
		}

		void InitTimers() {

			// All four timers share one manager, so pausing or ticking the manager affects them
			// together.
			timerManager = new DateChangeTimerManager ();
			secondsTimer = new DateChangeTimer (timerManager, DateChangeTimerUnit.Seconds);
			minuteTimer = new DateChangeTimer (timerManager, DateChangeTimerUnit.Minutes);
			hourTimer = new DateChangeTimer (timerManager, DateChangeTimerUnit.Hours);
			dayTimer = new DateChangeTimer (timerManager, DateChangeTimerUnit.Days);
		}

		void SetTimersPaused(bool paused) {
			timerManager.isPlaying = !paused;
		}

		/// <summary>
		/// Builds the synthetic risk-period RDV: a 1-in-30 chance per minute, multiplier 3,
		/// 45-second duration, repeatable, with a confirmation popup. Its periods list is the same
		/// instance as riskPeriods.periods, so list edits reach it, but replacing riskPeriods
		/// requires ResetRDVPeriods to relink it.
		/// </summary>
		public RDV CreateRiskPeriodRDV(){ 
			RDV rdv =  new RDV();
			rdv.name = "fakeRDVRiskPeriod";
			rdv.chanceEveryMinute = 0.03333333333333333; //1/30 =0.0333333333333333
			rdv.GPCMultiplierValue = 3.0;
			rdv.durationSeconds = 45;
			rdv.usePeriods = true;
			rdv.periods = riskPeriods.periods;
			rdv.runOnce = false;
			rdv.confirmationPopup = true;
			rdv.title = null;
			rdv.message = null;
			return rdv;
		}

		void OnGameStart() {

			// Run marks the service running and wakes it, which saves service data.
			Run ();

			riskPeriodsRDV = CreateRiskPeriodRDV ();
			game.rdvController.AddRDV (riskPeriodsRDV);
			minuteTimer.OnInterval += OnMinutePassed;

			ProcessUnlockableActivities ();
			SetInfoNotifications ();
			SetupRiskPeriodNotifications ();
			// Set only after the first notification setup, so OnAppActive does not duplicate it
			// earlier.
			gameHasStarted = true;
			// Info notification texts are translated, so they are rebuilt whenever the language
			// changes.
			LangService.instance.OnAnyLocalizationChange.AddEventListener (SetInfoNotifications);
			
		}

		/// <summary>
		/// Refused in the park game type; otherwise the list changes, the RDV and notifications are
		/// refreshed, and the profile is saved at once.
		/// </summary>
		public void AddRiskPeriod (RiskPeriod rp){
			if (game.gameSettings.gameType == GameType.DRARELIN_PARK) {
				Debug.LogError ("[SchedulerService] Can't add Risk Period in Drarelin Park.");
				return;
			}

			riskPeriods.periods.Add (rp);
			ResetRDVPeriods ();
			SaveRelatedData ();

		}

		public void RemoveRiskPeriod (RiskPeriod rp){
			if (game.gameSettings.gameType == GameType.DRARELIN_PARK) {
				Debug.LogError ("[SchedulerService] Can't remove Risk Period in Drarelin Park.");
				return;
			}
			// If rp is not in the list nothing is removed, but the refresh and save still run.
			riskPeriods.periods.Remove (rp);
			ResetRDVPeriods ();
			SaveRelatedData ();
		}

		public void SaveRelatedData(){
			// Writes the profile immediately instead of waiting for a later save.
			game.playerProfileService.SaveSavedData();
			game.SetSaveDirty (false);
		}

		/// <summary>
		/// Relinks the RDV to the current list, which is needed after load or reset replaces
		/// riskPeriods, then reschedules notifications and signals listeners.
		/// </summary>
		public void ResetRDVPeriods ()
		{
			if (riskPeriodsRDV != null) {
				riskPeriodsRDV.periods = riskPeriods.periods;
			}
			SetupRiskPeriodNotifications ();
			OnRDVPeriodsChange.Dispatch ();
		}

		public void SetupRiskPeriodNotifications ()
		{
			if (game.gameSettings.gameType == GameType.DRARELIN_PARK) {
				return;
			}

			Log ("scheduling risk notifications...");

			// Clearing the whole category first means repeated calls replace the schedule rather
			// than adding to it.
			NotificationController.instance.ClearCategory (NotificationCategory.Risque);

			DateTime currTime = DateTime.Now;
			foreach (RiskPeriod rp in riskPeriods.periods) {

				if (rp.period == null) {
					Log ("found null risk period.");
					continue;
				}

				DateTime startDate = DateTime.Now;

				// rp.period.startDate must have a value here, or .Value throws; the hour and
				// minute offsets are added to that date.
				startDate = rp.period.startDate.Value;
				startDate = startDate.AddHours (rp.period.startHour);
				startDate = startDate.AddMinutes (rp.period.startMinute);

				// If the period is an event, and not recurrent (everyday) - and the notification program is behind - don't schedule this period notification
				if (rp.period.everyday == false && currTime > startDate) {
					continue;
				}

				NotifOptions notif = new NotifOptions(string.Empty, string.Empty, NotificationCategory.Default);
				notif.title = "notif.riskperiod.start.title".Translate();
				notif.message  = "notif.riskperiod.start.message".Translate();
				notif.category = NotificationCategory.Risque;

				// Everyday periods repeat daily; one-off periods fire once.
				if (rp.period.everyday) {
					notif.repeatType = NotificationRepeat.Day;
				} else {
					notif.repeatType = NotificationRepeat.None;
				}

				// The fire time comes from GetNextStartDate; startDate above serves only the
				// past-event check.
				notif.localDate = rp.period.GetNextStartDate ();

				Log ("scheduling risk period at " + notif.localDate);

				NotificationController.instance.ScheduleLocalNotification (notif);
			}
		}

		private void Log (string str)
		{
			// Prints only in DEBUG release builds.
			if (game != null && game.gameSettings.releaseType == ReleaseType.DEBUG) {
				Debug.Log ("[SchedulerService] " + str);
			}
		}

		public void ResetAvailabilityPeriods ()
		{

			// Writes the current day counts and the serialized risk and craquage data into
			// profileData.
			SaveToProfileData ();
			game.SetSaveDirty (false);

		}

		/// <summary>
		/// Shifting by 1 moves every local and UTC reading one day forward, raising real days by 1
		/// and virtual days by 1 until the clamp at nbJours.
		/// </summary>
		public void OffsetTimeByDays (double days)
		{
			dateOffset += days;

			if (OnDayChange != null) {
				OnDayChange (days);
			}

			if (OnDebugDayChange != null) {
				OnDebugDayChange (days);
			}
		}

		/// <summary>
		/// Real local days times daily saving, for example 10.5 × 7 = 73.5; craquage penalties do
		/// not reduce it.
		/// </summary>
		public double GetEconomy ()
		{
			return GetRealDaysPassed () * game.playerProfileService.profileData.moneySavedPerDay;
		}

		public DateTime GetUTCTime ()
		{
			return DateTime.UtcNow.AddDays (dateOffset);
		}

		public DateTime GetLOCALTime ()
		{
			return DateTime.Now.AddDays (dateOffset);
		}

		public void ProcessUnlockableActivities ()
		{
			double nbJours = game.gameSettings.nbJours;
			// Progress as a percentage, matching unlockTime's scale: 15 virtual days of 30 gives
			// 50, which unlocks activities with unlockTime 50 or less.
			double virtualDaysPassedNormalized = (GetVirtualDaysPassed () * 100) / nbJours;
			foreach (KeyValuePair<ActivityName, ActivityManager> entry in ActivityManager.activityManagerList) {
				ActivityManager amanager = entry.Value;
				GameActivitySettings usettings = game.gameSettings.GetActivitySettingByName (amanager.activityName);

				if (usettings.unlockTime <= virtualDaysPassedNormalized) {

					bool wasLocked = amanager.isLocked;
					bool hasStarted = amanager.activityLDParams.hasStartedOnce;
					amanager.UnlockActivity ();

					//if the activity was previously locked, but no longer, make a popup
					if (wasLocked && !hasStarted) {

						// The popup appears only for a fresh unlock of an activity never started;
						// pd.data carries the manager for OnActivityPopupDone.
						var pd = new UIPopupData ();
						pd.title = "pop.activity.unlock.title".Translate ();
						pd.message = amanager.activityLDParams.activityUnlockMessage.Translate ();
						pd.btn1Label = "pop.activity.unlock.btn1label".Translate ();
						pd.btn2Label = null;

						pd.type = PopupType.Conseil;
						pd.data = amanager;
						pd.OnPopupDone = OnActivityPopupDone;
						game.uiManager.popupManager.EnqueuePopup (pd);

					}
				} else {
					// Activities above the threshold are locked again, so lowering virtual days,
					// as DoCraquage does, can relock them.
					amanager.LockActivity ();
				}
			}
			// Unlock notifications are rebuilt after every pass to follow the new progress.
			SetActivityUnlockNotification ();

		}

		void OnActivityPopupDone (UIPopupData pd)
		{
			// pd.data must be the ActivityManager set when the popup was queued.
			ActivityManager am = (ActivityManager)pd.data;
			game.scenario.TriggerActivityScenario (am);
		}

		public void SetInfoNotifications ()
		{
			NotificationController.instance.ClearCategory (NotificationCategory.InfoEvents);

			DateTime startDate = game.playerProfileService.profileData.startSevrageDate.ToLocalTime ();
			double moneyPerDay = game.playerProfileService.profileData.moneySavedPerDay;
			double cigarsPerDay = game.playerProfileService.profileData.cigPerDay;

			foreach (LocalNotificationEventData e in GameDataManager.instance.gameData.localNotifications) {
				// Replaced by each valid case below; invalid events are skipped before it is used.
				DateTime date = DateTime.MaxValue;

				string titleMessage = UIPopupManager.ReplaceMessageVariables (e.titleKey.Translate ());
				string contentMessage = UIPopupManager.ReplaceMessageVariables (e.messageKey.Translate ());

				bool valid = true;

				switch (e.type) {
				case LocalNotificationEventType.ELAPSED_DAYS:
					// displayConditions means days after the start date here, days from now for
					// inactivity, so each reschedule pushes that one back, and an amount of money
					// or cigarettes for the next two types.
					date = startDate.AddDays (e.displayConditions);
					break;
				case LocalNotificationEventType.DAYS_INACTIVE:
					date = DateTime.Now.AddDays (e.displayConditions);
					break;
				case LocalNotificationEventType.ECONOMY:
					// Daily amounts of 0.5 or less skip the event, which also keeps the division
					// below away from zero.
					if (moneyPerDay <= 0.5) {
						valid = false;
						break;
					}
					if (game.gameSettings.gameType == GameType.DRARELIN) {
						double show_notif_if_this_much_money_has_been_saved = e.displayConditions;
						// Days to reach the target: 100 at 5 per day gives 20 days after the start
						// date.
						double days_needed_to_get_to_this_point = show_notif_if_this_much_money_has_been_saved / moneyPerDay;
						date = startDate.AddDays (days_needed_to_get_to_this_point);
					} else {
						valid = false;
					}
					break;
				case LocalNotificationEventType.CIG_NOT_SMOKED:
					if (cigarsPerDay <= 0.5) {
						valid = false;
						break;
					}
					if (game.gameSettings.gameType == GameType.DRARELIN) {
						double show_notif_if_this_many_cigarettes_havent_been_smoked = e.displayConditions;
						double days_needed_to_get_to_this_point = show_notif_if_this_many_cigarettes_havent_been_smoked / cigarsPerDay;
						date = startDate.AddDays (days_needed_to_get_to_this_point);
					} else {
						valid = false;
					}

					break;
				default:
					valid = false;
					break;
				}

				if (valid == false) {
					continue;
				}

				// Dates that have already passed are not scheduled.
				if (DateTime.Now >= date) continue;

				NotifOptions notif = new NotifOptions(titleMessage, contentMessage, NotificationCategory.InfoEvents);
				notif.debugNotif = false;
				notif.doNow = false;
				notif.repeatType = NotificationRepeat.None;
				notif.localDate = date;

				NotificationController.instance.ScheduleLocalNotification (notif);

			}


		}

		public void SetActivityUnlockNotification (bool debuglog = false)
		{
			// Only the DRARELIN game type gets unlock notifications.
			if (game.gameSettings.gameType != GameType.DRARELIN) return;

			if (debuglog) {
				Debug.Log ("SetActivityUnlockNotification");
			}
			NotificationController.instance.ClearCategory (NotificationCategory.ActivityUnlock);


			double nbJours = game.gameSettings.nbJours;
			// Progress as a fraction from 0 to 1 here, unlike the percentage in
			// ProcessUnlockableActivities; SetupActivityUnlockNotification divides unlockTime by
			// 100 to match.
			double virtualDaysPassedNormalized = (GetVirtualDaysPassed () / nbJours);

			foreach (KeyValuePair<ActivityName, ActivityManager> entry in ActivityManager.activityManagerList) {
				ActivityManager actManager = entry.Value;
				GameActivitySettings uSettings = game.gameSettings.GetActivitySettingByName (actManager.activityName);

				if (uSettings == null) {
					Debug.LogError ("[SchedulerService] couldn't find activity settings for " + actManager.activityName);
				}

				SetupActivityUnlockNotification (virtualDaysPassedNormalized, actManager, uSettings, debuglog);

			}
		}

		private void SetupActivityUnlockNotification (double virtualDaysPassedNormalized, ActivityManager activityManager, GameActivitySettings activitySettings, bool debuglog = false)
		{

			double normalizedUnlockTime = activitySettings.unlockTime / 100;

			if (normalizedUnlockTime <= virtualDaysPassedNormalized) {
				if (debuglog) {
					Debug.Log ("SetupActivityUnlockNotification " + activityManager.activityName + " already unlocked.");
				}
				return;
			}

			// Remaining fraction times nbJours gives days to go: unlockTime 60, progress 0.5 and
			// nbJours 30 give 0.1 × 30 = 3 days.
			double virtualDaysLeftToGo = normalizedUnlockTime - virtualDaysPassedNormalized;
			double realDaysLeft = virtualDaysLeftToGo * game.gameSettings.nbJours;


			DateTime alarmTime = DateTime.Now;
			alarmTime = alarmTime.AddDays (realDaysLeft);
			// A 10-second margin places the alarm just past the computed unlock moment.
			alarmTime = alarmTime.AddSeconds (10);
			if (debuglog) {
				Debug.Log ("Unlock Notif for " + activityManager.activityName + " : " + alarmTime);
			}
			NotifOptions notif = new NotifOptions(string.Empty, string.Empty, NotificationCategory.Default, -1);
			notif.category = NotificationCategory.ActivityUnlock;
			notif.localDate = alarmTime;
			notif.title = "notif.activity.unlock.title".Translate ();
			notif.message = ReplaceStringVariables (activityManager, "notif.activity.unlock.message".Translate ());

			NotificationController.instance.ScheduleLocalNotification (notif);
		}


		private string ReplaceStringVariables (ActivityManager act, string str)
		{
			// Replaces the $activite placeholder with the translated activity name.
			return str.Replace ("$activite", act.activityLDParams.activityNamei2LocKey.Translate ());
		}

		public double GetCraquagePenalty (bool allege)
		{
			// Penalty in days: 1 when allege is true, 2 otherwise.
			return allege ? 1 : 2;
		}

		public double CalcCraquageDelta (bool allege)
		{
			double realDays = GetVirtualDaysPassed ();

			double pen = GetCraquagePenalty (allege);

			// Caps the penalty at the current virtual days so progress cannot go below zero: 1.5
			// days with a penalty of 2 gives 1.5.
			if (realDays - pen <= 0) {
				pen = realDays;
			}
			return pen;
		}

		public double DoCraquage (bool allege)
		{
			double craquageDayDelta = CalcCraquageDelta (allege);

			double vdaysPassed = GetVirtualDaysPassed ();

			Debug.Log ("[Scheduler] craquage at : " + vdaysPassed + " with delta " + craquageDayDelta);

			// Records the virtual day before the penalty takes effect.
			craquages.days.Add (vdaysPassed);

			// GetVirtualDaysPassed subtracts this running total, so virtual progress drops by
			// craquageDayDelta from here on.
			game.playerProfileService.profileData.craquageDayDelta += craquageDayDelta;
			game.playerProfileService.profileData.lastCraquageRealDate = DateTime.Now;

			Island.instance.SetIslandToCurrentProgress ();
			// Re-evaluating unlocks can relock activities now above the lowered progress.
			ProcessUnlockableActivities ();

			game.SetSaveDirty (false);

			Debug.Log ("[Scheduler] virtual days passed after craquage : " + GetVirtualDaysPassed ());
			return craquageDayDelta;
		}

		public double GetNumDaysWithoutSmoking ()
		{
			// Uses the real clock, not dateOffset.
			DateTime now = DateTime.Now;

			DateTime ldate = game.playerProfileService.profileData.lastCraquageRealDate;

			// A last-craquage date in the future falls back to days since the start date.
			if (ldate > now) {
				return (now - game.playerProfileService.profileData.startSevrageDate.ToLocalTime()).TotalDays;
			}

			return (now - ldate).TotalDays;
		}

		public double GetNormalizedProgress ()
		{
			// Stays within 0 to 1 because virtual days are clamped to nbJours.
			return GetVirtualDaysPassed () / game.gameSettings.nbJours;
		}

		public double GetRealDaysPassed (bool local = true)
		{
			// Not clamped and not reduced by craquages, but shifted by dateOffset.
			if (local) {
				return (GetLOCALTime () - game.playerProfileService.profileData.startSevrageDate.ToLocalTime ()).TotalDays;
			} else {
				return (GetUTCTime () - game.playerProfileService.profileData.startSevrageDate.ToUniversalTime ()).TotalDays;
			}
		}

		public double GetCigarettesNotSmoked ()
		{
			return GameController.instance.playerProfileService.profileData.cigPerDay * GetRealDaysPassed ();
		}

		public DateTime GetVirtualDate (bool local = true)
		{
			double d = GetVirtualDaysPassed (local);
			// Start date shifted by the virtual day count, for example start plus 12.5 days.
			return (local ? game.playerProfileService.profileData.startSevrageDate.ToLocalTime () : game.playerProfileService.profileData.startSevrageDate.ToUniversalTime ()).AddDays (d);
		}

		public double GetVirtualDaysPassed (bool localTime = true)
		{
			double val = 0;

			if (game.gameSettings.gameType == GameType.DRARELIN_PARK) {
				// Le compteur dans Park n'utilise pas craquageDayDelta
				return val = game.playerProfileService.profileData.SPnumCraquagesSpared;
			}

			if (localTime) {
				// 20 days elapsed with craquageDayDelta 3 and nbJours 30 gives 17; 40 elapsed is
				// clamped to 30; more penalty than elapsed days gives 0.
				val = (GetLOCALTime () - game.playerProfileService.profileData.startSevrageDate.ToLocalTime ()).TotalDays - game.playerProfileService.profileData.craquageDayDelta;
			} else {
				val = (GetUTCTime () - game.playerProfileService.profileData.startSevrageDate.ToUniversalTime ()).TotalDays - game.playerProfileService.profileData.craquageDayDelta;
			}

			return Math.Max (0d, Math.Min (val, game.gameSettings.nbJours));
		}

		/// <summary>
		/// When true, the minute tick does nothing.
		/// </summary>
		public bool blockMinutePassed;

		public void OnMinutePassed (double delta)
		{
			if (blockMinutePassed) {
				return;
			}
			ProcessUnlockableActivities ();
			// The state check keeps the switch to StateEnd from repeating on later ticks.
			if (GetVirtualDaysPassed () >= game.gameSettings.nbJours && !game.IsInState<StateEnd>()) {
				game.SwitchToState<StateEnd>();
			}
		}

		public override void Update ()
		{
			base.Update ();
			timerManager.Tick ();

			// Dirty event history is saved right away, and the flag is cleared so the next call
			// does not save it again.
			if (scheduler.schedulerEventHistoryIndices.isDirty) {
				game.playerProfileService.SaveSavedData ();
				game.SetSaveDirty (false);
				scheduler.schedulerEventHistoryIndices.isDirty = false;
			}

		}

		public void ResetData ()
		{
			craquages = new DatesCraquages ();
			riskPeriods = new RiskPeriodData ();
			// The new riskPeriods must be relinked to the RDV; ResetAvailabilityPeriods then
			// writes the emptied data into profileData.
			ResetRDVPeriods ();
			ResetAvailabilityPeriods ();
			// Retire les éléments liés aux événements programmés
			scheduler.schedulerEventHistoryIndices = new SchedulerEventHistory ();
			scheduler.ClearAllLists ();
		}

		private void LoadFromProfileData ()
		{
			PlayerProfileData pd = game.playerProfileService.profileData;

			// Empty strings keep the current data; a replaced riskPeriods is relinked to the RDV.
			if (!string.IsNullOrEmpty (pd.riskPeriodData)) {
				riskPeriods = JsonConvert.DeserializeObject<RiskPeriodData> (pd.riskPeriodData);
				ResetRDVPeriods ();
			}

			if (!string.IsNullOrEmpty (pd.craquagesData)) {
				craquages = JsonConvert.DeserializeObject<DatesCraquages> (pd.craquagesData);
			}
		}

		private void SaveToProfileData ()
		{
			PlayerProfileData pd = game.playerProfileService.profileData;

			pd.normalizedProgress = GetNormalizedProgress ();
			// InitPostLoadData compares the next load's real day count with this value.
			pd.realDaysPassed = GetRealDaysPassed ();
			pd.virtualDaysPassed = GetVirtualDaysPassed ();
			pd.riskPeriodData = JsonConvert.SerializeObject (riskPeriods);
			pd.craquagesData = JsonConvert.SerializeObject (craquages);
		}

		public override void Destroy ()
		{			
			// Undoes the subscriptions made in Initialize, OnGameStart and InitPostLoadData;
			// dateOffset is reset so a day shift does not carry over.
			minuteTimer.OnInterval -= OnMinutePassed;
			dateOffset = 0;
			timerManager.Destroy ();
			OnSchedulerLoaded.Dispose ();
			OnRDVPeriodsChange.Dispose ();
			game.OnAppActive.RemoveEventListener(OnAppActive);
			// LangService may already be gone at teardown.
			if (LangService.instance != null) LangService.instance.OnAnyLocalizationChange.RemoveEventListener (SetInfoNotifications);

			// Removing a handler that is not subscribed leaves the event unchanged, so all three
			// removals are harmless either way.
			game.playerProfileService.OnPostLoadData -= InitPostLoadData;
			game.playerProfileService.OnPostLoadData -= PlayerProfileService_OnPostLoadData;
			game.playerProfileService.OnPreSaveData -= PlayerProfileService_OnPreSaveData;

			base.Destroy();
		}

		/// <summary>
		/// Signature for day-change callbacks; dayDelta is the shift in days.
		/// </summary>
		public delegate void DateChangeDelegate (double dayDelta);
	}
}
