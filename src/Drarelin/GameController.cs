using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Drarelin
{
	/// <summary>
	/// The root of the game: it holds the settings, the services, the save and the scene's main
	/// objects, runs the game states (SwitchToState) and relays the application's life (pause,
	/// focus, quit) and the game's milestones (loaded, profile ready, started) as signals.
	/// </summary>
	public class GameController : MonoBehaviour
	{
		public static GameController instance;

		// raised by the craving control
		public static Action OnCravingSuccess;
		public static Action OnCraquageMinor;
		public static Action OnCraquageMajor;

		[Header("Wired in the scene")]
		public GameSettings gameSettings;
		public UIManager uiManager;
		public AudioManager audioManager;
		public CameraController cameraControl;
		public new Camera camera;
		public POVCollection povs;
		public ServiceManager services;
		public Shader shaderActivityBase;
		public Shader shaderActivitySaturated;
		/// <summary>Praise texts of the activities, from the weakest to the strongest.</summary>
		public BonusText[] bonusTexts = new BonusText[]
		{
			new BonusText("bonus.text1", new Color(1f, 1f, 1f), SFXSoundName.CHAT_PALLIER1),
			new BonusText("bonus.text2", new Color(0.6f, 0.9f, 1f), SFXSoundName.CHAT_PALLIER2),
			new BonusText("bonus.text3", new Color(0.5f, 1f, 0.5f), SFXSoundName.CHAT_PALLIER3),
			new BonusText("bonus.text4", new Color(1f, 0.85f, 0.3f), SFXSoundName.CHAT_PALLIER4),
			new BonusText("bonus.text5", new Color(1f, 0.5f, 0.3f), SFXSoundName.CHAT_PALLIER5),
		};

		[Header("Created at start")]
		public RDVController rdvController;
		public CravingControl cravingControl;
		public GameDataManager gameDataManager;
		public SaveManager save;
		public LoginCookie loginCookie;
		public VersionInfoGameTypes versionsInfo;
		public GameAnalytics analytics;
		public TutorialController tutorial;
		public ScenarioController scenario;
		public GameSuccessController gameSuccess;
		public SpecialPopups specialPopups;

		// published by the ServiceManager (and social here) when they start
		public OnlineService onlineService;
		public PlayerProfileService playerProfileService;
		public SchedulerService scheduleService;
		public SocialService social;

		public bool freezGame;
		public bool menuOpen;
		/// <summary>The player is on the island (from DispatchGameStart).</summary>
		public bool isGameRunning;
		/// <summary>The player has just registered: this launch starts the programme.</summary>
		public bool firstTimeRegistration;
		public bool firstTimeRegistrationB2B;

		public bool AppIsActive { get; private set; }
		public bool AppIsInFocus { get; private set; }

		public SignalDispatcher OnGameControllerInit = new SignalDispatcher();
		public SignalDispatcher OnGameLoaded = new SignalDispatcher();
		public SignalDispatcher OnProfileReady = new SignalDispatcher();
		public SignalDispatcher OnGameStart = new SignalDispatcher();
		public SignalDispatcher OnPreSuccessPopups = new SignalDispatcher();
		/// <summary>Payload: the app is active (bool).</summary>
		public SignalDispatcher OnAppActive = new SignalDispatcher();
		/// <summary>Before each save: listeners put their state in the saved objects.</summary>
		public SignalDispatcher OnSavePreProcess = new SignalDispatcher();

		/// <summary>A state was created by SwitchToState (before its Initialize).</summary>
		public event Action<GameState, Type> onStateCreate;

		GameState currentState;
		bool saveDirty;
		bool profileLoaded;

		static readonly ServiceNames[] coreServices =
		{
			ServiceNames.OnlineService, ServiceNames.PlayerProfileService, ServiceNames.Lang, ServiceNames.Coins,
			ServiceNames.NotificationService, ServiceNames.Scheduler, ServiceNames.SocialService,
		};
		/// <summary>Each activity service and the activity it serves.</summary>
		static readonly System.Collections.Generic.Dictionary<ServiceNames, ActivityName> activityServices = new System.Collections.Generic.Dictionary<ServiceNames, ActivityName>
		{
			{ ServiceNames.Course, ActivityName.Course }, { ServiceNames.Montgolfiere, ActivityName.Mongolfiere },
			{ ServiceNames.TappeTaupe, ActivityName.Taupe }, { ServiceNames.YogaService, ActivityName.Yoga },
			{ ServiceNames.Boxe, ActivityName.Boxe }, { ServiceNames.Smoothie, ActivityName.Smoothie },
			{ ServiceNames.Peche, ActivityName.Peche }, { ServiceNames.Orchestra, ActivityName.Orchestra },
		};

		void Awake()
		{
			instance = this;
			AppIsActive = true;
			AppIsInFocus = true;
			Initialize();
		}

		/// <summary>Settings, save, services and the game's helpers; the scene's other objects are not awake yet.</summary>
		public void Initialize()
		{
			if (gameSettings == null) gameSettings = Resources.Load<GameSettings>("GameSettings");
			DataBaseWeblink.defaultDomain = gameSettings.server;

			save = new SaveManager();
			loginCookie = new LoginCookie(SaveManager.saveGameFolder, "cookie.dat", SaveManager.ENCRYPT);

			if (audioManager == null) audioManager = AudioManager.Instance;
			if (cameraControl != null && camera == null) camera = cameraControl.cam;
			if (camera == null) camera = Camera.main;

			analytics = new GameAnalytics();
			scenario = new ScenarioController(this);
			tutorial = new TutorialController(this);
			gameSuccess = new GameSuccessController(this);
			specialPopups = new SpecialPopups(this);

			if (services == null) services = GetComponentInChildren<ServiceManager>();
			if (services == null) services = gameObject.AddComponent<ServiceManager>();
			services.game = this;

			gameDataManager = GameDataManager.instance;

			foreach (ServiceNames name in coreServices)
			{
				if (services.GetService<Service>(name, false) == null) services.StartService(name);
			}
			social = services.GetService<SocialService>(ServiceNames.SocialService, false);
			playerProfileService.OnPostLoadData += delegate () { profileLoaded = true; };

			if (rdvController == null) rdvController = gameObject.AddComponent<RDVController>();
		}

		void Start()
		{
			// an activity service needs its activity's manager, registered when it woke (now done)
			foreach (var entry in activityServices)
			{
				if (!ActivityManager.activityManagerList.ContainsKey(entry.Value)) continue;
				if (services.GetService<Service>(entry.Key, false) == null) services.StartService(entry.Key);
			}
			foreach (Service service in services.services)
			{
				if (!(service is BaseActivityService) && !(service is SchedulerService) && !service.running) service.Run();
			}

			if (cravingControl == null && Island.instance != null) cravingControl = gameObject.AddComponent<CravingControl>();

			OnGameControllerInit.Dispatch();
			SwitchToState<StateInit>();
		}

		void Update()
		{
			if (currentState != null) currentState.RunUpdate();
		}

		void LateUpdate()
		{
			if (saveDirty) ForceSave();
		}

		// ---------------------------------------------------------------- states

		/// <summary>Destroys the current state, then creates and initializes a T with these arguments.</summary>
		public void SwitchToState<T>(params object[] args) where T : GameState, new()
		{
			GameState previous = currentState;
			if (previous != null)
			{
				previous.Destroy();
				previous.StopAllCoroutines();
			}

			T state = new T();
			state.args = args;
			currentState = state;
			Debug.Log("[GameController] state " + (previous != null ? previous.ToString() : "none") + " -> " + state);

			if (onStateCreate != null) onStateCreate(state, typeof(T));
			if (currentState == state) state.Initialize();
		}

		public GameState GetCurrentState()
		{
			return currentState;
		}

		/// <summary>The current state if it is a T, else null.</summary>
		public T GetCurrentState<T>() where T : GameState
		{
			return currentState as T;
		}

		public bool IsInState<T>() where T : GameState
		{
			return currentState is T;
		}

		// ---------------------------------------------------------------- milestones

		/// <summary>Reads the activities' level data, the tutorials, stories and successes from the loaded save.</summary>
		public void LoadActivitiesData()
		{
			foreach (ActivityManager am in ActivityManager.activityManagerList.Values)
			{
				if (am.activityLDParams != null) save.saveData.GetForObject(am.activityLDParams, ActivityKey(am));
			}
			save.saveData.GetForObject(tutorial);
			save.saveData.GetForObject(scenario);
			save.saveData.GetForObject(gameSuccess);
			gameSuccess.RefreshValidSuccesses();
			save.awaitingLoad = false;
		}

		static string ActivityKey(ActivityManager am)
		{
			return "ActivityLD." + am.activityName;
		}

		/// <summary>
		/// The player's profile is ready. A new player's profile, never read from a save (it was
		/// just written), is read now, so that what loads with it (the scheduler) loads too.
		/// </summary>
		public void ProfileReady()
		{
			if (!profileLoaded) playerProfileService.LoadSavedData();
			OnProfileReady.Dispatch();
		}

		/// <summary>The game data and the player's data are loaded.</summary>
		public void DispatchGameLoaded()
		{
			OnGameLoaded.Dispatch();
		}

		/// <summary>The player reaches the island: the activities' services run and the game clock starts.</summary>
		public void DispatchGameStart()
		{
			isGameRunning = true;
			foreach (Service service in services.services)
			{
				if (service is BaseActivityService && !service.running) service.Run();
			}
			OnGameStart.Dispatch();
		}

		/// <summary>Before the launch's success and advice popups.</summary>
		public void DispatchPreSuccessPopups()
		{
			OnPreSuccessPopups.Dispatch();
		}

		// ---------------------------------------------------------------- save

		/// <summary>Asks for a save: at the end of this frame, or now when immediate.</summary>
		public void SetSaveDirty(bool immediate = false)
		{
			saveDirty = true;
			if (immediate) ForceSave();
		}

		/// <summary>
		/// Puts the game's state in the save and writes it to the player's file (and sends it to the
		/// back office for a signed-in player). Nothing is written
		/// while a loaded save hasn't been read into the game yet (false is returned then).
		/// </summary>
		public bool ForceSave()
		{
			saveDirty = false;
			if (save == null) return false;

			// a new player's first save goes to their own file
			if (!string.IsNullOrEmpty(loginCookie.lastUserID) && save.userId != loginCookie.lastUserID)
			{
				save.MoveTo(loginCookie.lastUserID);
			}
			if (save.awaitingLoad) return false;

			OnSavePreProcess.Dispatch();
			services.SaveServiceStates();
			foreach (ActivityManager am in ActivityManager.activityManagerList.Values)
			{
				if (am.activityLDParams != null) save.saveData.SetFromObject(am.activityLDParams, ActivityKey(am));
			}
			save.saveData.SetFromObject(tutorial);
			save.saveData.SetFromObject(scenario);
			save.saveData.SetFromObject(gameSuccess);
			// the signed-in player's progression goes to the back office too
			string usid = playerProfileService != null ? playerProfileService.profileData.usid : null;
			if (onlineService != null && !string.IsNullOrEmpty(usid)) onlineService.SetProgression(usid, save.saveData.SerializeToString());
			return save.Write();
		}

		// ---------------------------------------------------------------- session

		/// <summary>Logs the player out: saves, forgets the login and restarts the scene.</summary>
		public void Disconnect()
		{
			ForceSave();
			loginCookie.Clear();
			loginCookie.WriteToFile(true);
			if (onlineService != null) onlineService.isConnected = false;
			ReloadCurrentScene();
		}

		public void ReloadCurrentScene()
		{
			SceneManager.LoadScene(SceneManager.GetActiveScene().name);
		}

		/// <summary>
		/// Reads the versions shipped with the game (Resources/versionsInfo), then the published ones
		/// (the back office's versionsInfo.json) and, when this game type needs an update to a newer
		/// version, tells the player where to get it.
		/// </summary>
		public IEnumerator CheckVersion()
		{
			TextAsset asset = Resources.Load<TextAsset>("versionsInfo");
			if (asset != null) versionsInfo = ReadVersions(asset.text) ?? versionsInfo;
			WWW www = new WWW(gameSettings.server + "versionsInfo.json");
			yield return www;
			if (string.IsNullOrEmpty(www.error)) versionsInfo = ReadVersions(www.text) ?? versionsInfo;

			VersionInfo info = versionsInfo != null ? versionsInfo.getVersionInfo(gameSettings.gameType) : null;
			if (info == null || !info.updateNeeded || info.bundleVersion == gameSettings.gameVersion) yield break;

			UIPopupData pd = new UIPopupData();
			pd.name = "update";
			pd.message = TextFor(info.message);
			pd.btn1Label = TextFor(info.downloadButtonLabel);
			pd.btn2Label = TextFor(info.closeButtonLabel);
			string link = TextFor(info.downloadButtonLink);
			pd.btn1Action = delegate (UIPopupData p) { if (!string.IsNullOrEmpty(link)) Application.OpenURL(link); };
			uiManager.popupManager.EnqueuePopup(pd);
		}

		static VersionInfoGameTypes ReadVersions(string json)
		{
			try
			{
				return Newtonsoft.Json.JsonConvert.DeserializeObject<VersionInfoGameTypes>(json);
			}
			catch (Exception e)
			{
				Debug.LogWarning("[GameController] versions unreadable : " + e.Message);
				return null;
			}
		}

		/// <summary>The text for the current language, else the first one.</summary>
		static string TextFor(System.Collections.Generic.List<VersionInfoTexts> texts)
		{
			if (texts == null || texts.Count == 0) return null;
			string lang = LangService.instance != null && LangService.instance.currentLanguage != null ? LangService.instance.currentLanguage.codeISO : null;
			VersionInfoTexts t = texts.Find(x => x.id == lang);
			return (t ?? texts[0]).value;
		}

		// ---------------------------------------------------------------- application

		void OnApplicationPause(bool paused)
		{
			SetAppActive(!paused);
		}

		void OnApplicationFocus(bool focus)
		{
			AppIsInFocus = focus;
		}

		/// <summary>Services sleep when the app goes to the background (and the game is saved), wake when it comes back.</summary>
		void SetAppActive(bool active)
		{
			if (active == AppIsActive) return;
			AppIsActive = active;
			OnAppActive.Dispatch(active);
			if (!active) ForceSave();
		}

		void OnApplicationQuit()
		{
			ForceSave();
		}

		void OnDestroy()
		{
			// the state lets go of what it listens to (touches...)
			if (currentState != null)
			{
				try { currentState.Destroy(); }
				catch (Exception e) { Debug.LogWarning("[GameController] " + currentState + ".Destroy : " + e.Message); }
				currentState.StopAllCoroutines();
				currentState = null;
			}
			OnCravingSuccess = null;
			OnCraquageMinor = null;
			OnCraquageMajor = null;
			if (instance == this) instance = null;
		}
	}
}
