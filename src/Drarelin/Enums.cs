namespace Drarelin {
    /// <summary>
    /// Activity names.
    /// </summary>
    public enum ActivityName {
        /// <summary>
        /// Zero is the default of an unset field, so an uninitialised activity reads as Unknown.
        /// </summary>
        Unknown = 0,
        Course,
        Boxe,
        Nage,
        Peche,
        Mongolfiere,
        Taupe,
        Yoga,
        Smoothie,
        /// <summary>
        /// The values do not follow declaration order. Smoothie is 8 implicitly, so Boutique is set
        /// to 9 and Orchestra to 10; keep numbers unique when adding entries.
        /// </summary>
        Orchestra = 10,
	    Boutique = 9,
        /// <summary>
        /// Pinned to 11 so it sits past every activity value above.
        /// </summary>
        GLOBAL = 11 //COMMON
    }
	
    public enum AudioClipType {
        UNDEFINED = 0,
        BGM,
        SFX,
        EXTRA
    }
	
    public enum CalendarIntervalType {
        Day = 0,
        Week = 1,
        Month = 2,
        Year = 3,
        All = 4,
    }

    /// <summary>
    /// Granularité du calendrier.
    /// </summary>
    public enum CalendarViewType {
        DAYS = 0,
        WEEKS = 1,
        MONTHS = 2,
        ALL = 3
    }

    public enum CameraControllerState {
        MOVE = 0,
        LOCKED
    }

    public enum CameraMoveType {
        ORBIT = 0,
        FREE
    }

    public enum CountUpdateType {
        MANUAL_ADD = 0,//user did something -> increment count
        AUTO_ADD = 1,//data while he was offline had refreshed -> increment count
        FORCE_UPDATE = 2,//data while he was offline had refreshed -> force count, no increment
        REMOVE = 3, //remove count
        GLOBAL_AUTO_UPDATE = 4,//on authentication -> query counts in remove
        ON_CLICK = MANUAL_ADD,
        AUTO_ADD_OFFLINE = AUTO_ADD,
    }

    public enum DateChangeTimerUnit {
        Seconds = 0,
        Minutes = 1,
        Hours = 2,
        Days = 3,
    }

    /// <summary>
    /// Event Category.
    /// </summary>
    public enum EVENT_CATEGORY {
        General = 0
    }
	
	public enum EVENT_TYPE
	{
		ActivityStart = 0,
		ActivityDone = 1,
		CravingRequest =2,  //we request the game, just before craving is activated
		CravingSuccess = 3,	//after fb/twitter/craving is activated - is what we want
		Craquage = 4, //callin non via craving
		CraquageMinor = 5,
		CraquageMajor = 6,
		ShareFacebook = 7,
		ShareTwitter = 8,
		/// <summary>
		/// GameStart is 999, apart from the 0–8 run, so new event types can take 9 upward without
		/// clashing with it.
		/// </summary>
		GameStart = 999,
	}

    /// <summary>
    /// Type with which to reinterprete the Value attribute.
    /// </summary>
    public enum EVENT_VALUE_TYPE {
        /// <summary>
        /// Zero is the default, so an event whose value type was never set reads as UNKNOWN.
        /// </summary>
        UNKNOWN = 0,
        INT = 1,
        FLOAT = 2,
        STRING = 3
    }
	
	public enum FrappeType
	{
		NONE,
		LEFT,
		RIGHT,
		BOTH,
		CHARGE
	}

	/// <summary>
	/// Type de succès : déclenche ou non l'affichage de succès visuel.
	/// </summary>
    public enum GameSuccessType {
        UNKNOWN = 0,
        SESSION_TIME = 1,
        ACC_TIME = 2,
        TOTAL_CLICKS = 3,
        COLLECTED_BUTTERFLIES = 4,
        NB_KONG_COLLECTED = 5,
        /// <summary>
        /// In Game, the number of combo max
        /// </summary>
        NB_COMBO_MAX = 6,
        /// <summary>
        /// In Game, the number of crab of the current stories
        /// </summary>
        NB_CRAB = 7,
        NICE_BLOB = 8,
        NB_CRAB_BOSS = 9,
        NB_DIVIN = 10,
        NB_BERSERK = 11,
        POIDS_FISH_TOTAL = 12,//Jeu de la pêche
        NB_SEQ_FRUITS = 13, //Jeu du smoothie
        NB_SOLO = 14,
        TPS_DEBUT = 15
    }
	
    /// <summary>
    /// Liste des jeux.
    /// </summary>
    public enum GameType {
        DRARELIN = 0,
        DRARELIN_PARK = 1,
        DRARELIN_B2B = 2
    }

    public enum ImpactMeasureQType {
        UNDEFINED = 0,
        SINGLE_ANSWER_MANY_CHOICES = 1,
        MANY_ANSWERS_MANY_CHOICES = 2,
        STAR_RATING = 3,
        INPUT_FIELD = 4
    }

    /// <summary>
    /// The letter T occurs twice, so T1 and T2 give each occurrence its own value; the nine
    /// positions run 0 to 8.
    /// </summary>
    public enum KongLetters {
        S = 0,
        M = 1,
        O = 2,
        K = 3,
        I = 4,
        T1 = 5,
        T2 = 6,
        E = 7,
        N = 8
    }
	
	public enum RDVType
	{
		BONUS,
		MULTIPLIER
	}

	/// <summary>
	/// Type of build.
	/// </summary>
	public enum ReleaseType {
		/**
		 * Developper bulid : more debug options, less auth and extra bugs
		 */
		DEBUG = 0,
		/**
		 * User build 
		 */
		RELEASE = 1
	}

	public enum SOUND 
	{
		Bass,
		Melody
	};

    /// <summary>
    /// Represents where the property should be automatically saved and loded by the SaveSystem.
    /// <para>LOCAL is for properties that are saved in the PlayerPref.</para>
    /// <para>REMOTE is for properties that are saved in the Back.</para>
    /// <para>ALL is for properties that are saved in each location</para>
    /// </summary>
    public enum SaveablePropertyDestination { LOCAL = 0, REMOTE = 1, ALL = 2, }

	/// <summary>
	/// Values are implicit, so inserting an entry renumbers every entry after it.
	/// </summary>
	public enum ServiceNames
	{
		NotificationService,
		OnlineService,
		SocialService,
		PlayerProfileService,
		Lang,
		Coins,
		Scheduler,
		Course,
		Montgolfiere,
		TappeTaupe,
		YogaService,
		Boxe,
		Smoothie,
		Peche,
		Orchestra,
	}
	
	public enum SmoothieFruitName
	{
		Ananas, 
		Citron, 
		Figue,
		Fraise, 
        FruitDuDragon, 
		Litchi,
		Mangue,
		Melon, 
		Pamplemousse, 
		Pasteque,
		Poire	
	}

	/// <summary>
	/// Type of failing handling for Translation
	/// </summary>
	public enum TranslationFailDefault
	{
		NULL,
		KEY,
		WARNING
	}
	
	/// <summary>
	/// Only the first value is explicit; the rest follow in declaration order from 0.
	/// </summary>
	public enum TutoElementType
	{
		ACT_PLAY_BUTTON = 0,
		MENU_BUTTON_FIRST_CLICK,
		PROFILE_BUTTON_FIRST_CLICK, 
		SUCCES_BUTTON_FIRST_CLICK, 
		PROGRESS_BUTTON_FIRST_CLICK,
		FRIENDS_BUTTON_FIRST_CLICK,
		FIRST_DISPLAY_OF_ACTIVITYPOPUP
	}

    /// <summary>
    /// Type d'état de l'application.
    /// </summary>
    public enum UIState {
        /// <summary>
        /// Zero is the default, so an unset state reads as None.
        /// </summary>
        None = 0,
        Login,
        Welcome,
        Title,
        Tuto,
        Menu,
        Shop,
        ShopItemColorPicker
    }

    /// <summary>
    /// Type de succès : déclenche ou non l'affichage de succès visuel.
    /// </summary>
    public enum UISuccessItemType {
        SANTE = 0,
        GAME = 1
    }

    /// <summary>
    /// Activity-specific game states for Relax activity.
    /// </summary>
    public enum YogaCatState {
        NORMAL = 0,
        MATRIX = 1,
        DIVINLOAD = 2,
        DIVINUNLOAD = 3,
        DIVIN = 4
    }
}
