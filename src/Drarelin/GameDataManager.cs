/*
 * Keeps the game's content tables in memory as a GameData object, backed by a local save file and
 * refreshed from a web service. On Awake it parses the save file, or, if loading fails, seeds the
 * save from an embedded DBuildLocalCache resource and writes it out. SyncGameData compares a
 * server timestamp with the save's, downloads new JSON, syncs localization sources, writes the
 * save and re-parses it into gameData. Update writes the save while it is dirty, except while a
 * sync coroutine has switched autoSave off. The file also defines serializable event records read
 * from that JSON.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

namespace Drarelin
{
	/// <summary>
	/// Root object of the saved and downloaded JSON; a key absent from the JSON leaves its list
	/// empty rather than null.
	/// </summary>
	[Serializable]
	public class GameData
	{
		public List<Language> languages = new List<Language>();
		public List<Country> countries = new List<Country>();
		public List<LocalNotificationEventData> localNotifications = new List<LocalNotificationEventData>();
		public List<ImpactMeasureQuestionData> impactMeasurementQuestions = new List<ImpactMeasureQuestionData>();
		public List<PopupEventData> healthSuccesses = new List<PopupEventData>(); // for PopupEventType.HealthSuccess
		public List<PopupEventData> advices = new List<PopupEventData>(); // for PopupEventType.Advice 
		public List<GameSuccessElementData> gamesuccesses = new List<GameSuccessElementData> ();// for SchedulerEventType.GameSuccess
		public List<RDVEventData> rdvs = new List<RDVEventData>(); // for SchedulerEventType.RDV

		public List<StoryElementData> stories = new List<StoryElementData>(); // for SchedulerEventType.StoryStart
		public List<TutoElementData> tutos = new List<TutoElementData>(); // for SchedulerEventType.Tuto & SchedulerEventType.TutoComplete

	}

	public class GameDataManager : MonoBehaviour
	{
		/// <summary>
		/// A save whose version differs makes ValidateGameData set syncForce, and a successful sync
		/// stamps this value onto the save.
		/// </summary>
		public static int requiredLocalSaveVersion = 1;

		#region singleton
		public static GameDataManager _instance;
		/// <summary>
		/// The first access creates a persistent GameObject carrying the manager, so Awake, and
		/// with it the local load, runs on that access.
		/// </summary>
		public static GameDataManager instance
		{
			get
			{
				if (_instance == null) Create();
				return _instance;
			}
		}

		public static void Create()
		{
			if (_instance != null)
			{
				return;
			}
			
			GameObject go = new GameObject("GameDataManager");
			_instance = go.AddComponent<GameDataManager>();
			DontDestroyOnLoad(go);
		}
		#endregion

		public GameData gameData;
		[HideInInspector]
		public DBuildLocalCache staticLocalCache;
		 
		public string gameDataCacheFileName = "gamedatacache.dat";
		public LocalSaveFile save;
		public SignalDispatcher OnLoaded;

		[HideInInspector]
		public bool isLoaded = false;
		public bool autoSave = true;

		/// <summary>
		/// Lets only one ThreadedEval proceed to the evaluation thread at a time; it is cleared
		/// once onComplete has run.
		/// </summary>
		bool threadedEvalRunning = false;
		/// <summary>
		/// Set on a save version mismatch; the next sync that fetches a timestamp downloads
		/// regardless of timestamps and clears it.
		/// </summary>
		bool syncForce = false;
		LangService lang;

		/// <summary>
		/// Needs GameController.instance and its settings to exist already. If neither the save
		/// file nor the embedded resource loads, gameData is not filled here.
		/// </summary>
		void Awake()
		{
			OnLoaded = new SignalDispatcher();
			//Load local static DBuildLocalCache Data
			string resPath = DBuildLocalCache.GetPath( GameController.instance.gameSettings.gameType );
			staticLocalCache = Resources.Load<DBuildLocalCache> (resPath);
			//Load local save file data
			string folder = SaveManager.saveGameFolder;
			save = new LocalSaveFile (folder, gameDataCacheFileName, SaveManager.ENCRYPT );
			if (save.LoadFromFile ()) {
				PostLoad ();// use GameData as current (copy local save file to GameData)
				ValidateGameData ();
			} else {
				if (staticLocalCache != null) {
					SetToLocalStaticData (); // use the embedded data in staticLocalCache
				}
			}
		}

		/// <summary>
		/// Always returns true at once; the work runs in a coroutine and onComplete fires when it
		/// ends.
		/// </summary>
		public bool ThreadedGameDataEval(List<PopupEventData> events, Action onComplete){
			StartCoroutine(ThreadedEval(events, onComplete));
			return true;
		}

		/// <summary>
		/// Order matters: wait for the thread to report done, clear old expressions, update the
		/// scheduler's condition arguments, refresh each event's own arguments, queue the events,
		/// start the run, then poll until done again.
		/// </summary>
		IEnumerator ThreadedEval(List<PopupEventData> events, Action onComplete){

			// Wait until thread is idle

			yield return new WaitForEndOfFrame();

			if (threadedEvalRunning) {
				Debug.LogError("Eval already running");
				// A rejected call still gets its callback so callers do not wait forever, and the
				// running flag is left untouched.
				if (onComplete != null) onComplete.Invoke();
				yield break;
			}

			while (DrarelinThreading.MxparserThread.EvaluationDone==0) yield return null;

			// - Set up the thread function arguments
			// - Start the thread

			threadedEvalRunning = true;

			DrarelinThreading.MxparserThread.Instance.ClearExpressions();

			GameController.instance.scheduleService.scheduler.UpdateConditionArguments();

			foreach (PopupEventData popevent in events) {
				popevent.RefreshArgumentValues();
				DrarelinThreading.MxparserThread.Instance.AddGameDataEvent(popevent);
			}

			yield return new WaitForEndOfFrame();

			DrarelinThreading.MxparserThread.Instance.RunEvaluation();

			// Wait until done

			yield return new WaitForEndOfFrame();

			while (DrarelinThreading.MxparserThread.EvaluationDone==0) {
				// When evalProgress is a multiple of 50 the loop waits two frames instead of one;
				// for example, at progress 100 or 0.
				if (DrarelinThreading.MxparserThread.evalProgress % 50 == 0)
					yield return null;
				yield return null;
			}
		
			if (onComplete != null) onComplete.Invoke();

			threadedEvalRunning = false;
		}

		/// <summary>
		/// Has to be called explicitly; Unity does not call it as it would call Start. OnDestroy
		/// removes the same three listeners.
		/// </summary>
		public void START()
		{
			if (LangService.instance != null){
				LangService.instance.OnAnyLocalizationChange.AddEventListener(OnAnyLocalizationChange,0);
				LangService.instance.OnCountryChange.AddEventListener(OnCountryChange,0);
				LangService.instance.OnLanguageChange.AddEventListener(OnLanguageChange,0);
			}
		}

		protected void OnAnyLocalizationChange()
		{
		}

		protected void OnCountryChange()
		{
		}

		/// <summary>
		/// Retranslates questions, health successes, advices, game successes and RDVs, skipping
		/// null entries; stories, tutos and notifications are not touched here.
		/// </summary>
		protected void OnLanguageChange()
		{
			foreach (ImpactMeasureQuestionData impactQ in gameData.impactMeasurementQuestions )
			{
				if (impactQ != null) impactQ.Translate();
			}
			foreach (PopupEventData healthS in gameData.healthSuccesses )
			{
				if (healthS != null) healthS.Translate();
			}
			foreach (PopupEventData healthA in gameData.advices )
			{
				if (healthA != null) healthA.Translate();
			}
			foreach (GameSuccessElementData gameS in gameData.gamesuccesses )
			{
				if (gameS != null) gameS.Translate();
			}
			foreach (RDVEventData rdv in gameData.rdvs )
			{
				if (rdv != null) rdv.Translate();
			}
		}

		void OnDestroy()
		{
			if (LangService.instance != null){
				LangService.instance.OnAnyLocalizationChange.RemoveEventListener(OnAnyLocalizationChange);
				LangService.instance.OnCountryChange.RemoveEventListener(OnCountryChange);
				LangService.instance.OnLanguageChange.RemoveEventListener(OnLanguageChange);
			}
		}

		/// <summary>
		/// OnLoaded fires only on the change of isLoaded from false to true; each sync clears
		/// isLoaded first, so every sync dispatches once more when it ends.
		/// </summary>
		public void DispatchGameDataLoaded(){
			if (!isLoaded) {
				isLoaded = true;
				OnLoaded.Dispatch ();
			}
		}

		
		/// <summary>
		/// save.version is not set here, so ValidateGameData checks whatever version the fresh save
		/// object holds. A populate error is only logged and the file is still written.
		/// </summary>
		void SetToLocalStaticData()
		{
			save.lastSavedTimestamp = staticLocalCache.lastUpdateTimestamp;
			save.content = staticLocalCache.baseGameData;

			if (gameData == null) gameData = new GameData ();
			try{
				JsonConvert.PopulateObject (staticLocalCache.baseGameData, gameData);
			}catch(Exception e){
				Debug.LogError("[GameDataManager] "+e.Message);
			}

			save.WriteToFile (); //crée le fichier local

			// The asset is unloaded, but the staticLocalCache field still refers to it.
			Resources.UnloadAsset (staticLocalCache);
			ValidateGameData ();
		}

		/// <summary>
		/// On a mismatch onComplete is not called; the forced download waits for the next
		/// SyncGameData.
		/// </summary>
		void ValidateGameData( Action onComplete = null ){
			if (save.version != requiredLocalSaveVersion) {
				syncForce = true;
			} else {
				if (onComplete != null)
					onComplete.Invoke ();
			}
		}

		/// <summary>
		/// The GameData made first survives only if deserialization throws; otherwise a new object
		/// replaces gameData, so references to the previous one go stale.
		/// </summary>
		void PostLoad()
		{
			if (gameData == null) gameData = new GameData ();
			try{
				gameData = JsonConvert.DeserializeObject<GameData> (save.content);
			}catch(Exception e){
				Debug.LogError("[GameDataManager] "+e.Message);
			}
		}

		/// <summary>
		/// If serialization throws, save.content keeps its previous text and Update still writes
		/// it.
		/// </summary>
		void PreSave()
		{
			try{
				save.content = JsonConvert.SerializeObject(gameData);
			}catch(Exception e){
				Debug.LogError("[GameDataManager] "+e.Message);
			}

			Debug.Log ("[GameDataManager.PreSave] cache > save.content ");
		}
		
		/// <summary>
		/// Reference holder so the localization callback can hand its result back to the coroutine,
		/// since iterators cannot take ref or out parameters.
		/// </summary>
		class LocSyncResult
		{
			public bool success;
		}

		/// <summary>
		/// Same purpose for the TryWriteSave coroutine's result.
		/// </summary>
		class WriteSaveResult{
			public bool result = false;
		}

		/// <summary>
		/// Stops any running sync first. A ThreadedEval running on this object goes on.
		/// </summary>
		public void SyncGameData(Action onComplete, Action<float> onProgress)
		{
			StopSyncGameData ();
			StartCoroutine( GetGameData_C = GetGameData_( onComplete, onProgress ) );
		}

		public void StopSyncGameData() {
			// Stopping skips BreakAction, so autoSave and isLoaded stay false until another sync
			// finishes.
			if (GetGameData_C != null) StopCoroutine (GetGameData_C);
		}
		
		IEnumerator GetGameData_C;
		IEnumerator GetGameData_(Action onComplete, Action<float> onProgress)
		{
			autoSave = false;
			isLoaded = false;
			
			// The single exit for every outcome, success or failure: it re-enables autoSave,
			// reports full progress, calls onComplete and dispatches OnLoaded, so listeners
			// proceed with the local data even when the sync fails.
			Action<string> BreakAction = delegate(string reason){
				Debug.Log("GetGameData_C broke : "+reason);
				GetGameData_C = null;
				autoSave = true;
				if (onProgress != null) onProgress(1.0f);
				if (onComplete != null) onComplete();
				DispatchGameDataLoaded();
			};

			//1. headers

			int appintid = 0;
			// DRARELIN and DRARELIN_B2B share id 1 and DRARELIN_PARK uses 2; any other type leaves
			// 0. The id fills the {0} slot of both URL templates.
			switch (GameController.instance.gameSettings.gameType) {
			case GameType.DRARELIN:
				appintid = 1;
				break;
			case GameType.DRARELIN_B2B:
				appintid = 1;
				break;
			case GameType.DRARELIN_PARK:
				appintid = 2;
				break;
			}
			string getDataUrl = DataBaseWeblink.returnValue (WWWAPIData.getData, true);
			getDataUrl = string.Format (getDataUrl, appintid);

			string dataTimestampUrl = DataBaseWeblink.returnValue (WWWAPIData.getLastChangedTimestamp, true);
			dataTimestampUrl = string.Format (dataTimestampUrl, appintid);

			WWW timestampw = new WWW (dataTimestampUrl);
			yield return timestampw;

			if (!string.IsNullOrEmpty (timestampw.error)) {
				Debug.LogWarning ("[GameDataManager] Can't fetch timestamp");
				// A failed timestamp fetch ends before syncForce is read, so a pending forced sync
				// waits for the next attempt.
				BreakAction ("can't fetch timestamp"); 
				yield break;
			}

			// Stays -1 when the text is empty or not an integer.
			long ts = -1;
			bool tsParseSuccess = !string.IsNullOrEmpty(timestampw.text) && Int64.TryParse(timestampw.text,out ts);

			LocSyncResult locSyncResults = new LocSyncResult();
			// Worked case: a save stamped 1000 compares as 995, so a server value of 998 triggers
			// a download and 995 counts as equal.
			long localSaveTimestamp = save.lastSavedTimestamp - 5; //-5 to avoid eventual non-updated save timestamp bug

			bool timestampValid = false;

			if (!syncForce){
				if (tsParseSuccess) {
					Debug.Log ("[GameDataManager] received timestamp : " + timestampw.text + " " + ts + " " + timestampw.url);
					if (ts < localSaveTimestamp) {
						Debug.Log ("[GameDataManager] local version is more recent " + ts + " < " + localSaveTimestamp);
					} else if (ts == localSaveTimestamp) {
						Debug.Log ("[GameDataManager] local version same as online. " + ts + " = " + localSaveTimestamp);
					} else {
						//SYNC DATA NEW VERSION
						Debug.Log ("[GameDataManager] local version is less recent, will update" + ts + " > " + localSaveTimestamp);
						timestampValid = true;
					}
				}
				else{
					Debug.Log ("[GameDataManager] couldn't parse received timestamp : "+timestampw.text);
				}
			}else{
				Debug.Log ("[GameDataManager] sync force : ");
				// A forced sync proceeds even when the timestamp could not be parsed.
				timestampValid = true;
				syncForce = false;
			}

			if ( !timestampValid ){
				BreakAction ("timestamp seems invalid");
				yield break;
			}
			
			// continue to finish
			
			WWW getDataWWW = new WWW (getDataUrl);
			while (!getDataWWW.isDone) {
				if (onProgress != null) onProgress(getDataWWW.progress);
				yield return null;
			}
			
			if ( !string.IsNullOrEmpty(getDataWWW.error) ){
				BreakAction ("getData www error");
				yield break;
			}
			
			// Half progress marks the end of the download; the localization sync then reports
			// through the same onProgress.
			if (onProgress != null) onProgress(1.0f/2.0f);

			// GOOGLE SYNC LOCALIZATION SOURCES
			lang = GameController.instance.services.GetService<LangService>(true);
			// Nothing in the save has changed yet, so a failed localization sync discards the
			// downloaded data.
			yield return lang.ForceGoogleSyncOfSources((bool success) => {
				Debug.Log("[GameDataManager] sources syncd with success = "+success);
				locSyncResults.success = success;
			},onProgress);

			if (onProgress != null) onProgress(1.0f);

			if (!locSyncResults.success) {
				BreakAction ("i2Loc sync not successful");
				yield break;
			}
			
			Debug.Log ("[GameDataManager] received data from '" + getDataWWW.url);
			
			//Go Ahead
			long lastSavedTimestamp = save.lastSavedTimestamp; // keep version so restore can be possible before replacing
			// Without a parsed timestamp the save keeps its old one, so the next timestamp check
			// compares against the old value.
			if ( ts > -1 && tsParseSuccess ) save.lastSavedTimestamp = ts;
			save.version = requiredLocalSaveVersion;
			save.content = getDataWWW.text;

			// Try 10 times, so error happen in WebPlayer is overcome (don't know why but it happens randomly)
			WriteSaveResult res = new WriteSaveResult ();
			yield return TryWriteSave (res);

			if (res.result) {
				PostLoad ();
			} else {
				// Only the timestamp is restored; save.content and save.version keep the
				// downloaded values in memory.
				save.lastSavedTimestamp = lastSavedTimestamp; //restore last timestamp so that we can try again on next start 
				BreakAction ("COULDN'T WRITE LOCAL SAVE FILE.");
				yield break;
			}
			
			BreakAction("Coroutine ended (full success).");

		}

		/// <summary>
		/// Makes up to 10 attempts, waiting for the end of a frame after each failure, and stops at
		/// the first success; result stays false after 10 failures.
		/// </summary>
		IEnumerator TryWriteSave( WriteSaveResult result ){
			int i = 0; int max = 10;
			while (i<max) {
				if (save.WriteToFile () == true) {
					result.result = true;
					break;
				} else {
					result.result = false;
				}
				yield return new WaitForEndOfFrame ();
				i++;
			}
		}

		/// <summary>
		/// A failed write is only logged; nothing here stops another write being tried on later
		/// frames while the save reports dirty.
		/// </summary>
		void Update(){
			if (GameController.instance == null) return;
			if (autoSave == false) return;
			if (save.isDirty) {
				PreSave ();
				if(save.WriteToFile()){ //on met à jour le fichier
				}else{
					Debug.Log("[GameDataManager] unable to write save");
				}
			}
		}
	}

	[Serializable]
	public class GameSuccessElementData: GameDataEvent {

		/// <summary>
		/// Maps the variable key read from JSON to a success type; lookup is case-sensitive, for
		/// example "nb_crabe" gives NB_CRAB.
		/// </summary>
		public static Dictionary<string,GameSuccessType> gameSuccessTypeKeys = new Dictionary<string,GameSuccessType>()
		{
			{"tps_consec",							GameSuccessType.SESSION_TIME},
			{"tps_total",							GameSuccessType.ACC_TIME},
			{"nb_clics_total",						GameSuccessType.TOTAL_CLICKS},
			{"nb_papillon",							GameSuccessType.COLLECTED_BUTTERFLIES},
			{"nb_seq_lettre",						GameSuccessType.NB_KONG_COLLECTED},
			{"nb_combo_max",						GameSuccessType.NB_COMBO_MAX},
			{"nb_crabe",							GameSuccessType.NB_CRAB},
			{"niceblob",							GameSuccessType.NICE_BLOB},
			{"nb_bossCrabe",						GameSuccessType.NB_CRAB_BOSS},
			{"nb_divin",							GameSuccessType.NB_DIVIN},
			{"nb_berserk",							GameSuccessType.NB_BERSERK},
			{"poids_fishtotal",						GameSuccessType.POIDS_FISH_TOTAL},
			{"nb_seq_fruits",						GameSuccessType.NB_SEQ_FRUITS},
			{"nb_solo",								GameSuccessType.NB_SOLO},
			{"tps_debut",							GameSuccessType.TPS_DEBUT},
		};

		public GameSuccessType gameSuccessType; //defined OnDeserialized

		public string variable;

		public float multiplier; 

		public float variableValue; 
		public float multiplierDuration; 
		
		/// <summary>
		/// Json.NET calls this after filling the fields; a null or unlisted variable gives UNKNOWN.
		/// </summary>
		[OnDeserialized]
		internal void OnDeserializedMethod(StreamingContext context)
		{
			gameSuccessType = GameSuccessType.UNKNOWN;
			
			if (variable != null && gameSuccessTypeKeys.ContainsKey(variable))
			{
				gameSuccessType = gameSuccessTypeKeys[variable];
			}
			
		}
		
	}

	/// <summary>
	/// Filled by ImpactMeasureQuestionData.Translate from the JSON that answersKey translates to.
	/// </summary>
	[Serializable]
	public class AnswersAndValuesPairs
	{
		public List<string> answersLabels;
		public List<int> answersValues;
	}

	[Serializable]
	public class ImpactMeasureQuestionData : GameDataEvent
	{
		
		public ImpactMeasureQType questionType;
		public double displayConditions;
		public string displayConditionsInfos;
		public string answersKey;

		[NonSerialized]
		public bool isValid = false;

		public AnswersAndValuesPairs answers;

		/// <summary>
		/// Sets the event type before translating, so the fields translated here are filled from
		/// initialization on.
		/// </summary>
		public override void Initialize(){
			eventType = SchedulerEventType.ImpactMeasure;
			Translate ();
		}

		/// <summary>
		/// answersKey translates to a JSON string of labels and values. isValid tells whether the
		/// latest string parsed to answers.
		/// </summary>
		public override void Translate()
		{
			base.Translate ();
			//translate labels
			title = titleKey.Translate();
			message = messageKey.Translate();
			string json = answersKey.Translate();
			try{
				AnswersAndValuesPairs pairs = JsonConvert.DeserializeObject<AnswersAndValuesPairs>( json );
				answers = pairs;
				// A JSON literal null parses to no object, leaving answers null and isValid false.
				isValid = pairs != null;
			}catch(Exception){
				// On a parse error answers keeps its previous value while isValid turns false, so
				// check isValid before using answers.
				isValid = false;
				Debug.LogError("[ImpactMeasureQuestionData] error parsing answers for "+id+" ("+json+")");
			}
		}
		
	}

}
