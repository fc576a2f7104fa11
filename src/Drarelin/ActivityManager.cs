using System;
using System.Collections.Generic;
using UnityEngine;

namespace Drarelin
{
	/// <summary>
	/// One activity of the island: its level design (LD), its service, its world object and
	/// views, and the mini-game behaviour while it is played. Registers itself by activity name
	/// when it wakes; GameController then starts the activity services, which find it here.
	/// </summary>
	public class ActivityManager : MonoBehaviour
	{
		public static Dictionary<ActivityName, ActivityManager> activityManagerList = new Dictionary<ActivityName, ActivityManager>();

		/// <summary>
		/// The mini-game of each activity; activities without one can't be played.
		/// </summary>
		static readonly Dictionary<ActivityName, Func<GameObject, ActivityBehaviour>> behaviourFactories = new Dictionary<ActivityName, Func<GameObject, ActivityBehaviour>>
		{
			{ ActivityName.Course, go => go.AddComponent<RunBehaviour>() },
			{ ActivityName.Mongolfiere, go => go.AddComponent<BalloonBehaviour>() },
			{ ActivityName.Boxe, go => go.AddComponent<BoxeBehaviour>() },
			{ ActivityName.Yoga, go => go.AddComponent<YogaBehaviour>() },
			{ ActivityName.Orchestra, go => go.AddComponent<OrchestraBehaviour>() },
			{ ActivityName.Peche, go => go.AddComponent<PecheBehaviour>() },
			{ ActivityName.Taupe, go => go.AddComponent<TaupeBehaviour>() },
			{ ActivityName.Smoothie, go => go.AddComponent<SmoothieBehaviour>() },
		};

		public delegate void CoinGainDelegate(double inc, CountUpdateType type, CoinParticle particle, ActivityName sourceActivity);
		/// <summary>
		/// Every coin count change (of any activity), relayed from CoinService.
		/// </summary>
		public event CoinGainDelegate OnCoinGain;

		public ActivityName activityName;
		public ActivityLD activityLDParams;
		public BaseActivityObject activityObject;
		/// <summary>
		/// Camera views of the mini-game (customMapView2: a second one, e.g. Yoga's sky).
		/// </summary>
		public MapView customMapView;
		public MapView customMapView2;
		public SoundName bgmSoundName = SoundName.UNDEFINED;
		/// <summary>
		/// Translation key of the title; the LD's activityNamei2LocKey when empty.
		/// </summary>
		public string displayTitle;
		public ActivitySharedProperties sharedProperties = new ActivitySharedProperties();

		/// <summary>
		/// The mini-game being played, or null.
		/// </summary>
		[HideInInspector] public ActivityBehaviour behaviour;

		GameController game;
		CoinService coinService;
		BaseActivityService _activityService;
		bool initialized;

		public BaseActivityService activityService
		{
			get
			{
				if (_activityService == null && GameController.instance != null && GameController.instance.services != null)
				{
					foreach (Service s in GameController.instance.services.services)
					{
						BaseActivityService bas = s as BaseActivityService;
						if (bas != null && bas.activityName == activityName)
						{
							_activityService = bas;
							break;
						}
					}
				}
				return _activityService;
			}
		}

		public bool isLocked
		{
			get { return activityLDParams == null || activityLDParams.locked; }
		}

		void Awake()
		{
			activityManagerList[activityName] = this;
		}

		void Start()
		{
			Init();
		}

		/// <summary>
		/// Reads the activity's settings into its LD and relays coin changes. Runs once.
		/// </summary>
		public void Init()
		{
			if (initialized)
				return;
			initialized = true;
			game = GameController.instance;

			if (activityObject == null)
				BaseActivityObject.allActivityObjects.TryGetValue(activityName, out activityObject);
			if (activityLDParams != null)
			{
				activityLDParams.Initialize();
				if (string.IsNullOrEmpty(displayTitle))
					displayTitle = activityLDParams.activityNamei2LocKey;
			}

			coinService = game.services.GetService<CoinService>(ServiceNames.Coins, false);
			if (coinService != null)
				coinService.OnCountUpdate += OnCountUpdate;
		}

		void OnCountUpdate(double coins, double inc, CountUpdateType type, ActivityName sourceActivity)
		{
			if (OnCoinGain != null)
				OnCoinGain(inc, type, null, sourceActivity);
		}

		/// <summary>
		/// Puts the LD's saved values (level, lock, started once) in the save.
		/// </summary>
		public void SaveData()
		{
			if (activityLDParams == null || game == null)
				return;
			game.save.saveData.SetFromObject(activityLDParams, "ActivityLD." + activityName);
			game.SetSaveDirty(false);
		}

		public void UnlockActivity()
		{
			SetLocked(false);
		}

		public void LockActivity()
		{
			SetLocked(true);
		}

		void SetLocked(bool locked)
		{
			Init();
			if (activityLDParams != null && activityLDParams.locked != locked)
			{
				activityLDParams.locked = locked;
				SaveData();
			}
			if (activityObject != null)
				activityObject.SetAvailable(!locked);
		}

		public void Upgrade(int numOfLevel)
		{
			if (activityService != null)
				activityService.Upgrade(numOfLevel);
		}

		/// <summary>
		/// Starts the mini-game (stopping one still running); null when the activity has none.
		/// </summary>
		public ActivityBehaviour StartBehaviour()
		{
			Init();
			if (behaviour != null)
				StopBehaviour();

			Func<GameObject, ActivityBehaviour> factory;
			if (!behaviourFactories.TryGetValue(activityName, out factory))
			{
				Debug.LogError("[ActivityManager] " + activityName + " has no mini-game.");
				return null;
			}

			if (activityLDParams != null && !activityLDParams.hasStartedOnce)
			{
				activityLDParams.hasStartedOnce = true;
				SaveData();
			}

			GameObject go = new GameObject(activityName + " (Behaviour)");
			behaviour = factory(go);
			behaviour.Init(this);
			behaviour.PostInit();
			return behaviour;
		}

		/// <summary>
		/// Ends the mini-game: its exit report, then its object, then the service saves.
		/// </summary>
		public void StopBehaviour()
		{
			if (behaviour == null)
				return;
			ActivityBehaviour b = behaviour;
			behaviour = null;
			b.ActivityExit();
			// Off at once: its Update must not run again before the Destroy at the end of the frame.
			b.enabled = false;
			Destroy(b.gameObject);
			if (activityService != null)
				activityService.ActivityExited();
		}

		void OnDestroy()
		{
			StopBehaviour();
			if (coinService != null)
				coinService.OnCountUpdate -= OnCountUpdate;
			ActivityManager registered;
			if (activityManagerList.TryGetValue(activityName, out registered) && registered == this)
				activityManagerList.Remove(activityName);
		}
	}
}
