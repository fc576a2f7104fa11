/*
 * Keeps the player's coin total as a double and tells listeners about changes in two ways.
 * OnCountUpdate fires at once on every set, add, remove or forced update. OnRegularCountUpdate
 * fires at most once per scheduler second, and only if the count changed since the last tick. The
 * per-second hook is attached when the game controller initializes and removed in Destroy.
 */
namespace Drarelin
{
	public class CoinService : Service {

		[SaveableProperty(null, 0, SaveablePropertyDestination.ALL)]
		public double COINS; 
		// intended to be called like: if(OnCountUpdate!=null){ OnCountUpdate(COINS); }
		public CoinServiceCoinCountDelegate OnCountUpdate;

		public CoinServiceCoinCountDelegate OnRegularCountUpdate;
		SchedulerService scheduler;

		/// <summary>
		/// Holds only the most recent change; AddCoins calls of 2 and then 5 within one second make
		/// the next regular update report 5, not 7.
		/// </summary>
		double lastinc;
		/// <summary>
		/// Every change path sets this and the per-second handler clears it, so several changes in
		/// one second produce a single regular update.
		/// </summary>
		bool dirtyCount;
		public delegate void CoinServiceCoinCountDelegate(double coin , double inc, CountUpdateType type, ActivityName sourceActivity);

		public delegate void CoinServiceDelegate (CoinService service);

		public CoinService(ServiceManager serviceManager) : base(serviceManager) { }

		public void SetCoins(double coinNum)
		{
			COINS = coinNum;
			if (OnCountUpdate != null) {
				// A forced update passes the total itself as the increment.
				OnCountUpdate (COINS, COINS, CountUpdateType.FORCE_UPDATE, ActivityName.Unknown);
			}
			dirtyCount = true;
			lastinc = 0;
		}

		public void ForceCountUpdate()
		{
			if (OnCountUpdate != null) {
				OnCountUpdate (COINS,COINS, CountUpdateType.FORCE_UPDATE, ActivityName.Unknown);
			}
			dirtyCount = true;
			lastinc = 0;
		}

		public void AddCoins(ActivityName sourceActivity, double add, CountUpdateType updateType)
		{
			COINS+=add;
			if (OnCountUpdate != null) {
				OnCountUpdate (COINS,add, updateType, sourceActivity);
			}
			dirtyCount = true;
			lastinc = add;
		}

		public void RemoveCoins(ActivityName sourceActivity, double remove)
		{
			COINS-=remove;
			if (OnCountUpdate != null) {
				// The immediate callback gets the positive amount removed, and the REMOVE type
				// gives the direction.
				OnCountUpdate (COINS,remove, CountUpdateType.REMOVE, sourceActivity);
			}
			dirtyCount = true;
			// Negative, so the next regular update reports a loss.
			lastinc = -remove;
		}

		public override void Initialize() {
			name = ServiceNames.Coins;
			COINS = 0;
	
			base.Initialize ();
			game.OnGameControllerInit.AddEventListener(OnGCInit, 0);
		}

		void OnGCInit()
		{
			scheduler = serviceManager.GetService<SchedulerService> (true);
			scheduler.secondsTimer.OnInterval+=OnSecondPassed;
		}

		void OnSecondPassed(double deltaSec)
		{
			//this will send an update signal when money arrives in my little account
			//so it becomes dynamic, the connection with the rest of the game
			if (!game.isGameRunning) {
				return;
			}
			if (dirtyCount) {
				if (OnRegularCountUpdate != null) {
					OnRegularCountUpdate (COINS,lastinc, CountUpdateType.GLOBAL_AUTO_UPDATE, ActivityName.GLOBAL);
				}	
				dirtyCount = false;
			}
		}

		public override void Destroy ()
		{
			// scheduler stays null if Destroy runs before OnGCInit, and then there is no listener
			// to remove.
			if (scheduler != null) {
				scheduler.secondsTimer.OnInterval-=OnSecondPassed;
			}
			base.Destroy ();
		}
	}
}
