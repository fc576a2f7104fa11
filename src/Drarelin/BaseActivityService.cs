/*
 * Shared logic for activity services: a per-activity multiplier clamped between 1 and a maximum, a
 * static global multiplier, and the conversion of level-design rates into coins through
 * CoinService. Initialize resets the multipliers, finds the activity's manager by activityName and
 * hooks the scheduler's debug day change. Run and Wake then pay out the time spent asleep through
 * Recover. Each Update hands off to ActivityUpdate, which subclasses override to auto-increment,
 * while Stop, ActivityExited and Upgrade persist data.
 */
namespace Drarelin {
using UnityEngine;
using System;

public class BaseActivityService : Service {
    public delegate void BaseActivityServiceDelegate (BigInteger count, int inc, int type);
    public delegate void MultiplierChange ();

    /// <summary>
    /// Shared by every activity service; set it through GlobalGPCMultiplier so that listeners are
    /// told.
    /// </summary>
    protected static double globalGPCMultiplier = 0;

    public event MultiplierChange OnMultiplierChange;
    public static event MultiplierChange OnGlobalGPCMultiplierChange;

    public ActivityName activityName;
    public ActivityManager activityManager;
    public CoinService coinService;
    public SchedulerService scheduler;

    [SaveableProperty]
    public float onAcitivityTime = 0;
    [SaveableProperty]
    public double accumulatedSessionTime = 0;
    [SaveableProperty]
    public double nbComboMaxReached = 0;

    /// <summary>
    /// Backing value for ActivityMultiplier; only the setter writes it, so the clamp and the change
    /// event always apply.
    /// </summary>
    double _activityMultiplier;
    public float lastTime;
    public double maxActivityMultiplier = 1;

    public float naturalIncrementTime = 1;

    public BaseActivityService (ServiceManager serviceManager) : base (serviceManager) {}

    public virtual void ResetActivitySessionVariables () {
        // Nothing
    }

    /// <summary>
    /// With the maximum at 0, reassigning the current value runs the clamp again, so the multiplier
    /// drops to 0 and OnMultiplierChange fires if it held any other value.
    /// </summary>
    public void ResetActivityMaxMultiplier () {
        this.maxActivityMultiplier = 0;
        this.ActivityMultiplier = this.ActivityMultiplier;
    }

    public void ResetActivityMultiplier () {
        this.ActivityMultiplier = 0;
    }

    public double ActivityMultiplier {
        get {
            return this._activityMultiplier;
        }
        set {
			// Clamps to at least 1, then to at most maxActivityMultiplier. When the maximum is
			// below 1 the maximum wins, so a maximum of 0 gives 0 whatever is assigned.
			double newVal = Math.Min(Math.Max(value, 1), this.maxActivityMultiplier);
            // The event is raised only on a real change, so repeated equal assignments stay
            // silent.
            if (newVal != this._activityMultiplier) {
                this._activityMultiplier = newVal;
                if (this.OnMultiplierChange != null) {
                    this.OnMultiplierChange ();
                }
            }
        }
    }

    public static double GlobalGPCMultiplier {
        get {
            return globalGPCMultiplier;
        }
        set {
            // Unlike ActivityMultiplier, this value is neither clamped nor checked for change;
            // every set raises the static event.
            globalGPCMultiplier = value;
            if (BaseActivityService.OnGlobalGPCMultiplierChange != null) {
                BaseActivityService.OnGlobalGPCMultiplierChange ();
            }
        }
    }

    public double GetActivityRI () {
		double retVal = 0;
		// A locked activity earns half its per-second rate.
		if (this.activityManager.activityLDParams.locked) {
			retVal = this.activityManager.activityLDParams.getActivityPPS () / 2;
		} else {
			retVal = this.activityManager.activityLDParams.getActivityPPS ();
		}
        return retVal;
    }

    public double automaticGain {
        get {
            // A multiplier of 1 or less counts as 1 and is added to the rate: RI 10 with
            // multiplier 0 gives 11, and with multiplier 4 gives 14.
            return this.GetActivityRI() + (this.ActivityMultiplier <= 1 ? 1 : this.ActivityMultiplier);
         }
     }

     public double CalculateManualGain( double  win)
 {
     /** COMBO **/
     double retVal = win;
     if (this.activityManager.activityLDParams.locked) {
       // Both multipliers count as at least 1, and a locked activity halves the win: win 10,
       // locked, combo 3 and global 0 give 5 × 3 × 1 = 15.
       retVal = (win / 2) * (this.ActivityMultiplier <= 1 ? 1 : this.ActivityMultiplier) * (GlobalGPCMultiplier <= 1 ? 1 : GlobalGPCMultiplier);
     } else {
       retVal = win * (this.ActivityMultiplier <= 1 ? 1 : this.ActivityMultiplier) * (GlobalGPCMultiplier <= 1 ? 1 : GlobalGPCMultiplier);
     }
     return retVal;
 }

    public double manualGain {
        get {
            double retVal = 0;
    				if (this.activityManager.activityLDParams.locked) {
    					retVal = this.activityManager.activityLDParams.getPPC()/2 * (this.ActivityMultiplier <= 1 ? 1 : this.ActivityMultiplier) * (GlobalGPCMultiplier <= 1 ? 1 : GlobalGPCMultiplier);
    				} else {
    					// An unlocked activity divides the per-click rate by averageRDVMult from
    					// the global settings, while a locked one halves it instead.
    					retVal = this.activityManager.activityLDParams.getPPC()/this.activityManager.activityLDParams.globalGameSettings.averageRDVMult * (this.ActivityMultiplier <= 1 ? 1 : this.ActivityMultiplier) * (GlobalGPCMultiplier <= 1 ? 1 : GlobalGPCMultiplier);
    				}

            return retVal;
        }
    }

    public override void Initialize () {
        base.Initialize ();

        // Order matters: the maximum is zeroed before the multiplier is reset, so both end at 0
        // until maxActivityMultiplier is raised.
        this.ResetActivitySessionVariables ();
        this.ResetActivityMaxMultiplier ();
        this.ResetActivityMultiplier ();

        // If no manager is registered under activityName, activityManager stays null and later
        // reads of activityLDParams throw.
        ActivityManager.activityManagerList.TryGetValue (this.activityName, out this.activityManager);

        this.coinService = serviceManager.GetService<CoinService> (true);
        this.scheduler = serviceManager.GetService<SchedulerService> (true);
        this.scheduler.OnDebugDayChange += this.DebugDayChange;
    }

    private void DebugDayChange (double delta) {
        if (delta >= 0) {
            // A debug day shift is paid as sleep time, one day being 86400 seconds; a backward
            // shift pays nothing.
            this.Recover (delta * 24 * 60 * 60);
        }
    }

    public override void Run () {
        base.Run ();
        this.Recover ();
    }

    public double ManualIncrement () {
        return this.ManualIncrement (this.manualGain);
    }

    public double ManualIncrement (double customValue) {
        this.coinService.AddCoins (this.activityName, customValue, CountUpdateType.MANUAL_ADD);
        return customValue;
    }

    public double AutoIncrement () {
        return this.AutoIncrement (this.automaticGain);
    }

    public double AutoIncrement (double customValue) {
        this.coinService.AddCoins (this.activityName, customValue, CountUpdateType.AUTO_ADD);
        return customValue;
    }

    public override void Update () {
        base.Update ();
        if (this.game.isGameRunning) {
            this.ActivityUpdate ();
        }
    }

    public virtual void ActivityUpdate () {
        // Nothing
    }

    public virtual void ActivityExited () {
        this.SaveActivityServiceData ();
        this.game.SetSaveDirty (false);
    }

    public virtual void SaveActivityServiceData () {
        this.game.save.saveData.SetFromObject (this);
    }

    protected virtual void BasicAutoIncrementPerSecond () {
        if (this.lastTime < 0) {
            // A negative lastTime marks the first call, which only records the time, so the first
            // payout comes one interval later.
            this.lastTime = Time.realtimeSinceStartup;
        } else if (Time.realtimeSinceStartup - this.lastTime > this.naturalIncrementTime) {
            // One payout per check: after a long frame the timer restarts from now, so missed
            // intervals are not made up.
            this.AutoIncrement ();
            this.lastTime = Time.realtimeSinceStartup;
        }
    }

    public override void Stop () {
        base.Stop ();
        this.SaveSavedData ();
    }

    public override void Sleep () {
        base.Sleep ();
    }

    public override void Wake () {
        base.Wake ();
        if (this.game.isGameRunning) {
            this.Recover ();
        }
    }

    public void Recover (double forceSecondsSlept = -1) {
        // Only a running service pays out offline earnings.
        if (!this.running)
            return;

        double perSec = this.activityManager.activityLDParams.getActivityPPS ();

        TimeSpan diff = this.lastWakeTime - this.lastSleepTime;
        double diffSeconds = diff.TotalSeconds;
        // Sleep length is the whole seconds between the last sleep and wake times, so 90.7 s
        // becomes 90.
        double secondsSlept = Math.Floor (diffSeconds);

        // The default of -1, and also 0, keep the measured length; only a positive value overrides
        // it.
        if (forceSecondsSlept > 0) {
            secondsSlept = forceSecondsSlept;
        }

        if (secondsSlept < 0) {
            Debug.LogWarning ("[Service] " + this.activityName + " seconds slept is negative ??? " + secondsSlept);
            // A clock moved back earns nothing, rather than taking coins away.
            secondsSlept = 0;
        }

        // Uses the full per-second rate, without the halving for locked activities done in
        // GetActivityRI: 2 per second over 90 seconds adds 180.
        double earnings = perSec * secondsSlept;

        this.coinService.AddCoins (this.activityName, earnings, CountUpdateType.FORCE_UPDATE);
        this.ResetSleepTime ();
    }

    public virtual bool CanUpgrade (int numOfLevel) {
    // A locked activity can never be upgraded, whatever its coins.
    if(this.activityManager.activityLDParams.locked){
      return false;
    }
        // The price covers numOfLevel levels bought together and is compared with the current coin
        // total.
        return this.coinService.COINS >= this.activityManager.activityLDParams.getNextLevelPrice (numOfLevel);
    }

    public virtual void Upgrade (int numOfLevel) {
        if (this.CanUpgrade (numOfLevel)) {
            // Only when CanUpgrade allows it are the coins taken, the level raised by numOfLevel
            // and the manager's data saved.
            this.coinService.RemoveCoins (this.activityName, this.activityManager.activityLDParams.getNextLevelPrice (numOfLevel));
            int curLvl = this.activityManager.activityLDParams.getLevel ();
            this.activityManager.activityLDParams.setLevel (curLvl + numOfLevel);
            this.activityManager.SaveData ();
        }
    }

    public override void Destroy () {
        // The multiplier is reset before the maximum, so both end at 0, as after Initialize.
        this.ResetActivityMultiplier ();
        this.ResetActivityMaxMultiplier ();
        this.running = false;
    }

}

}
