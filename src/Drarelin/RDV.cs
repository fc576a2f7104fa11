/*
 * Runs timed gameplay multipliers. RDVCollection and RDV hold each multiplier's settings and
 * runtime state, and RDVController decides when they start and end. Once the game starts, the
 * controller builds RDVs from game data for the current country and rebuilds them whenever the
 * country changes. Every scheduler minute it rolls each idle RDV against its chance, period and
 * condition checks. A passing RDV either starts at once or first queues confirmation popups whose
 * button starts it. Starting adds the RDV's value to BaseActivityService.GlobalGPCMultiplier, and
 * an Update tick about once a second ends expired RDVs and subtracts the same value.
 */
using System;
using Facebook.MiniJSON;
using UnityEngine;
using Drarelin;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Drarelin
{

[Serializable]
public class RDVCollection
{
    /// <summary>
    /// Serializable wrapper so a list of RDVs can be stored or read as one object.
    /// </summary>
    public List<RDV> collection = new List<RDV>();
}


[Serializable]
public class RDV
{
    public RDVType type = RDVType.MULTIPLIER;
    public bool runOnce = false;
    public bool completed = false;
    public string name;
    public double gain = 0;
    public bool confirmationPopup = false;
    public bool InitPopupShownOnce = false;
    /// <summary>
    /// CanRunRDV and extraConditionResult call this with (false, false). For RDVs built from game
    /// data it is RDVEventData.EvaluateCondition. Being a delegate, it is kept out of JSON, so
    /// ToString serializes only the data fields.
    /// </summary>
    [JsonIgnore]
    public Func<bool, bool, bool> extraCondition;




    /// <summary>
    /// Probability per minute check, compared with a uniform draw in [0, 1). A value of 1 always
    /// passes, and 0.05 passes about one minute in twenty.
    /// </summary>
    public double chanceEveryMinute = 1;
    /// <summary>
    /// Length of a run, added to the current time in InitRDV. The default -1 puts timerEnd in the
    /// past, so such an RDV ends at the next once-a-second Update check.
    /// </summary>
    public double durationSeconds = -1;

    /// <summary>
    /// Added to BaseActivityService.GlobalGPCMultiplier when a MULTIPLIER RDV starts and subtracted
    /// when it ends. It must not change while the RDV runs, or the global total drifts.
    /// </summary>
    public double GPCMultiplierValue = 1;
    /// <summary>
    /// When this is true, at least one period must contain the current time for the RDV to start.
    /// An empty list then blocks the RDV entirely.
    /// </summary>
    public bool usePeriods = false;
    public List<RiskPeriod> periods = new List<RiskPeriod>();//periodes à risque qui permettent le multiplier
    //for popup
    public string title = string.Empty;
    public string message = string.Empty;


    //debug
    public bool initialized = false;

    //other
    public int id;

    /// <summary>
    /// InitRDV, the Update tick and EndRDV dispatch these with no argument, and Destroy releases
    /// them.
    /// </summary>
    [NonSerialized]
    public SignalDispatcher OnStart = new SignalDispatcher();
    [NonSerialized]
    public SignalDispatcher OnUpdate = new SignalDispatcher();
    [NonSerialized]
    public SignalDispatcher OnEnd = new SignalDispatcher();

    /// <summary>
    /// Whole-second end time set by InitRDV. The running list is kept sorted by it.
    /// </summary>
    [NonSerialized]
    public DateTime timerEnd;
    /// <summary>
    /// True between InitRDV and EndRDV. OnMinutePassed skips RDVs with this set.
    /// </summary>
    [NonSerialized]
    public bool running = false;

    /// <summary>
    /// Que la partie extra (pas le chance / periodes)
    /// </summary>
    public bool extraConditionResult
    {
        // CanRunRDV treats a missing condition as passing, but this property reports false when no
        // condition is set.
        get { if (extraCondition != null) return extraCondition(false, false); else return false; }
    }


    /// <summary>
    /// Called when an RDV leaves the check list, either through RemoveRDV or when ProcessRDVData
    /// replaces the game-data RDVs.
    /// </summary>
    public void Destroy()
    {
        OnStart.Dispose();
        OnUpdate.Dispose();
        OnEnd.Dispose();
    }
    public override string ToString()
    {
        return "[RDV] " + JsonConvert.SerializeObject(this);
    }

}

/// <summary>
/// Owns the check list of candidate RDVs and the list of running ones. Ids come from a counter that
/// starts at 1 and only grows during the controller's life.
/// </summary>
public class RDVController : MonoBehaviour
{

    private int bonusLastID = 0;

    /// <summary>
    /// Every RDV that can still be rolled, including running ones, which OnMinutePassed skips.
    /// </summary>
    List<RDV> rdvCheckList = new List<RDV>();

    /// <summary>
    /// Running RDVs ordered by timerEnd, earliest first, and re-sorted after every start and end.
    /// </summary>
    List<RDV> running = new List<RDV>();
    /// <summary>
    /// Scratch list shared by ProcessRDVData and Update. Entries are collected first and removed
    /// after the loop, because changing a list inside its own foreach throws.
    /// </summary>
    List<RDV> rdvGarbage = new List<RDV>();
    /// <summary>
    /// Ids of the RDVs created from game data, so a reload removes only those and leaves instant or
    /// fake RDVs in place.
    /// </summary>
    List<int> rdvIdsLoadedFromGameData = new List<int>();


    GameController game;
    SchedulerService scheduler;

    //my randome func
    System.Random rand;
    /// <summary>
    /// Unscaled seconds since the last expiry check, reset to 0 on each check. Because the time is
    /// unscaled, checks continue about once per real second even when timeScale is 0.
    /// </summary>
    float acc = 0;

    /// <summary>
    /// Returns the live list, not a copy, so callers that add or remove items change what the
    /// minute check sees.
    /// </summary>
    public List<RDV> GetCheckList()
    {
        return rdvCheckList;
    }

    public List<RDV> GetRunning()
    {
        return running;
    }

    /// <summary>
    /// Only hooks game start here. Data loading and the minute-timer subscription happen in
    /// OnGameStart.
    /// </summary>
    void Awake()
    {
        rand = new System.Random();
        game = GameController.instance;
        scheduler = game.services.GetService<SchedulerService>(true);
        game.OnGameStart.AddEventListener(OnGameStart, 0);


    }
    /// <summary>
    /// ProcessRDVData fills the check list before the minute timer is hooked, so the first tick
    /// already has candidates.
    /// </summary>
    private void OnGameStart()
    {
        LangService.instance.OnCountryChange.AddEventListener(OnCountryChanged, 0);

        ProcessRDVData();
        scheduler.minuteTimer.OnInterval += OnMinutePassed;

    }

    private void OnCountryChanged()
    {
        ProcessRDVData();
    }

    /// <summary>
    /// First disposes and removes the RDVs loaded last time, then creates one RDV for each data
    /// entry whose country filter matches the current country.
    /// </summary>
    private void ProcessRDVData()
    {
        rdvGarbage.Clear();
        #region clean rdv currently using ids.
        foreach (int id in rdvIdsLoadedFromGameData)
        {
            foreach (RDV rdv in rdvCheckList)
            {
                if (rdv.id == id)
                {
                    rdvGarbage.Add(rdv);
                    break;
                }
            }
        }
        rdvIdsLoadedFromGameData.Clear();
        foreach (RDV rdvToDispose in rdvGarbage)
        {
            rdvToDispose.Destroy();
            rdvCheckList.Remove(rdvToDispose);
        }
        rdvGarbage.Clear();
        #endregion
        #region load rdv from json data
        foreach (RDVEventData data in GameDataManager.instance.gameData.rdvs)
        {
            if (!data.CountryFilterMatchesCurrentCountry()) continue;
            data.Initialize();//force evals.
            RDV r = new RDV();
            r.extraCondition = data.EvaluateCondition;
            r.durationSeconds = data.rdvDuration;
            r.GPCMultiplierValue = data.rdvMultiplier;
            // A ratio of 0 or less falls back to 20, and that value is written back to the data
            // entry. The chance is the ratio's inverse: 20 gives 1/20 = 0.05, and 4 gives 0.25 per
            // minute.
            if (data.rdvRatio <= 0)
            {
                data.rdvRatio = 20;//5% default
            }
            r.chanceEveryMinute = 1d / data.rdvRatio;
            r.title = data.title;
            r.message = data.message;
            r.type = RDVType.MULTIPLIER;
            r.runOnce = false;
            r.usePeriods = false;
            // Game-data RDVs always go through the confirmation popups before starting.
            r.confirmationPopup = true;
            rdvIdsLoadedFromGameData.Add(AddRDV(r));
        }
        #endregion

    }


    /// <summary>
    /// Creates a risk-period RDV two seconds later in a coroutine. The RDV then waits in the check
    /// list for minute rolls like any other.
    /// </summary>
    public void FakeRDV()
    {
        StartCoroutine(FakeRDVDelayStart());
    }

    /// <summary>
    /// Returns id
    /// </summary>
    public int StartInstantRDV(GameSuccessElementData gameSuccess)
    {
        // Chance 1 with no condition and no periods means CanRunRDV always passes. If the popup
        // button is not pressed first, the next minute tick starts this RDV through InitRDV
        // directly.
        RDV r = new RDV();
        r.title = "GameSuccess id " + gameSuccess.id + " " + gameSuccess.title;
        r.chanceEveryMinute = 1;
        r.confirmationPopup = false;
        r.durationSeconds = gameSuccess.multiplierDuration;
        r.GPCMultiplierValue = gameSuccess.multiplier;
        r.type = RDVType.MULTIPLIER;
        r.runOnce = true;
        return StartInstantRDV(r);
    }
    /// <summary>
    /// Returns ID
    /// </summary>
    public int StartInstantRDV(RDV rdv)
    {
        //quick access
        OnInitialRDVPopup(new UIPopupData() { data = rdv });
        // The popup is queued before the RDV is registered, and its button leads to
        // OnRDVSecondPopup and InitRDV. The check-list entry also lets minute ticks start the RDV,
        // and InitRDV's initialized guard stops the two routes from applying the multiplier twice.
        return AddRDV(rdv);
    }
    private System.Collections.IEnumerator FakeRDVDelayStart()
    {
        yield return new WaitForSeconds(2);
        RDV r = game.scheduleService.CreateRiskPeriodRDV();
        r.runOnce = true;
        AddRDV(r);
    }




    private void OnDestroy()
    {
        // The running RDVs end with the controller, so their multipliers don't outlive it.
        foreach (RDV r in running.ToArray()) EndRDV(r);
        if (game.gameObject != null)
        {
            game.OnGameStart.RemoveEventListener(OnGameStart);
        }
        if(LangService.instance!=null)
            LangService.instance.OnCountryChange.RemoveEventListener(OnCountryChanged);
        
        scheduler.minuteTimer.OnInterval -= OnMinutePassed;
    }


    /// <summary>
    /// Returns 0 if none
    /// </summary>
    public double GetLastRDVDuration()
    {
        // Picks the running RDV with the earliest timerEnd and returns its configured length, not
        // the time left. For example, if RDVs end in 40 s and 10 s, the second wins. With running
        // kept sorted, this is normally index 0.
        if (running.Count == 0) return 0;
        int toKill=0;
        double sec = (running[0].timerEnd - DateTime.Now).TotalSeconds;
        for (int i = 1; i < running.Count; i++)
        {
            if ((running[i].timerEnd - DateTime.Now).TotalSeconds < sec)
            {
                sec = (running[i].timerEnd - DateTime.Now).TotalSeconds;
                toKill = i;
            }
        }
        return running[toKill].durationSeconds;
    }
    /// <summary>
    /// Returns 0 if none
    /// </summary>
    public double GetCountDownToLastRDVEndSeconds()
    {
        // Uses the same earliest-end search as GetLastRDVDuration but returns the seconds left.
        // Between the end time passing and the next Update tick, the result can be slightly
        // negative.
        if (running.Count == 0) return 0;
        int toKill = 0;
        double sec = (running[0].timerEnd - DateTime.Now).TotalSeconds;
        for (int i = 1; i < running.Count; i++)
        {
            if ((running[i].timerEnd - DateTime.Now).TotalSeconds < sec)
            {
                sec = (running[i].timerEnd - DateTime.Now).TotalSeconds;
                toKill = i;
            }
        }
        if (toKill != -1)
        {
            return sec;
        }
        return 0;
    }
    /// <summary>
    /// Returns rdv id.
    /// </summary>
    public int AddRDV(RDV rdv)
    {
        // Pre-increment, so the first id is 1 and 0 never names an RDV.
        bonusLastID++;
        rdv.id = bonusLastID;
        rdvCheckList.Add(rdv);
        return rdv.id;
    }
    /// <summary>
    /// Searches only the running RDVs. An id that is in the check list but idle finds nothing, and
    /// the call then does nothing.
    /// </summary>
    public void RemoveRDV(int id)
    {
        RDV rdv = null;
        foreach (RDV r in running)
        {
            if (r.id == id)
            {
                rdv = r;
            }
        }
        RemoveRDV(rdv);
    }
    public void RemoveRDV(RDV rdv)
    {
        if (rdv != null)
        {
            // Ends the RDV first so its multiplier is subtracted before the RDV is disposed.
            // EndRDV already drops it from running, so the later Remove changes nothing for RDVs
            // that were running.
            if (rdv.running)
            {
                EndRDV(rdv);
            }
            rdvCheckList.Remove(rdv);
            rdv.Destroy();
            running.Remove(rdv);
            rdv.completed = false;
        }
    }

    private bool CanRunRDV(RDV rdv, bool useChance = true)
    {
        // NextDouble returns a value in [0, 1), so a chance of 1 always passes. A number is drawn
        // even when useChance is false.
        double a = rand.NextDouble();
        bool chanceResult = (a <= rdv.chanceEveryMinute);
        if (!useChance) chanceResult = true;

        bool periodResult = true;
        if (rdv.usePeriods)
        {
            periodResult = false;
            DateTime now = DateTime.Now;
            foreach (RiskPeriod p in rdv.periods)
            {
                if (p.period != null)
                {
                    if (p.period.ContainsDate(now))
                    {
                        periodResult = true;
                        break;
                    }
                }
            }
        }
        bool conditionResult = true;
        if (rdv.extraCondition != null)
        {
            conditionResult = rdv.extraCondition(false, false);
        }
        // All three checks must pass. A missing condition and usePeriods set to false both count
        // as passing.
        return chanceResult && periodResult && conditionResult;
    }

    void OnMinutePassed(double seconds)
    {
        // Refreshes the scheduler's condition inputs before any extraCondition is evaluated below.
        game.scheduleService.scheduler.UpdateConditionArguments();
        foreach (RDV r in rdvCheckList)
        {
            // Only running RDVs are skipped. Idle ones are rolled again every minute, including
            // ones still waiting on a popup.
            if (r.running) continue;
            if (CanRunRDV(r))//can start
            {
                StartRDV(r);
            }
        }
    }

    public void RDVTrigger()
    {
        // Forces an immediate minute check. OnMinutePassed does not read its seconds argument.
        OnMinutePassed(0);
    }

    /// <summary>
    /// Debug logging only, but it still evaluates the conditions and consumes random draws.
    /// </summary>
    public void LogRDVSCanRun()
    {
        Debug.Log("LogRDVSCanRun "+rdvCheckList.Count+" "+running.Count);
        game.scheduleService.scheduler.UpdateConditionArguments();
        foreach (RDV r in rdvCheckList)
        {
            if (r.running)
            {
                Debug.Log("RDV running : "+r.ToString());
                continue;
            }
            if (CanRunRDV(r,false))//can start if chance is a 100%
            {
                Debug.Log("RDV can run if chance 100% : " + r.ToString()+" "+r.extraCondition);
            }
            if (CanRunRDV(r))//can start
            {
                Debug.Log("RDV can run : " + r.ToString());
            }
        }
        foreach (RDV r in running)
        {
            Debug.Log("RDV running : " + r.ToString());
        }
    }

    void StartRDV(RDV rdv)
    {
        // Once the custom popup has been queued, InitPopupShownOnce makes later successful rolls
        // go straight to InitRDV.
        if (rdv.confirmationPopup && !rdv.InitPopupShownOnce)
        {
            // With no title and no message there is nothing for a first popup to show, so only the
            // multiplier popup is queued.
            if (string.IsNullOrEmpty(rdv.title) && string.IsNullOrEmpty(rdv.message))
            {
                OnInitialRDVPopup(rdv);//do it automagically

            }
            else
            {
                // The first popup shows the RDV's own text. Its button opens the multiplier popup,
                // whose button finally calls InitRDV, so starting takes two confirmations. The RDV
                // travels in data.data through both popups.
                UIPopupData data = new UIPopupData();
                data.canKillOnMouseClickOut = false;
                data.btn1Action = OnInitialRDVPopup;
                data.title = rdv.title;
                data.message = rdv.message;
                data.btn1Label = "pop.rdv.valid".Translate(TranslationFailDefault.WARNING);
                data.data = rdv;//send it so we can do something about it later on
                game.uiManager.popupManager.EnqueuePopup(data);
                rdv.InitPopupShownOnce = true;
            }
        }
        else
        {
            InitRDV(rdv);//already initialized or not requests user input
        }
    }
    private void OnInitialRDVPopup(RDV rdv)
    {
        UIPopupData data = new UIPopupData();
        data.btn1Action = OnRDVSecondPopup;
        data.canKillOnMouseClickOut = false;
        data.btn1Label = "pop.multip.valid".Translate(TranslationFailDefault.WARNING);
        data.data = rdv;
        data.title = "pop.multip.title".Translate(TranslationFailDefault.WARNING);
        data.message = ReplaceMultiplierPopupDescriptionVariables(rdv, "pop.multip.desc".Translate(TranslationFailDefault.WARNING));
        game.uiManager.popupManager.EnqueuePopup(data);

    }
    private void OnInitialRDVPopup(UIPopupData d)
    {
        RDV rdv = (RDV)d.data;
        OnInitialRDVPopup(rdv);
    }
    /// <summary>
    /// Null data is ignored. This is the popup route that actually starts the RDV.
    /// </summary>
    private void OnRDVSecondPopup(UIPopupData d)
    {
        RDV rdv = (RDV)d.data;
        if (rdv != null)
        {
            InitRDV(rdv);
        }
    }
    /// <summary>
    /// Fills the translated text's placeholders. With multiplier 2 and duration 300, "$valeur"
    /// becomes 2 and "$temps" becomes 300, in seconds and formatted with the current culture.
    /// </summary>
    private string ReplaceMultiplierPopupDescriptionVariables(RDV rdv, string message)
    {
        message = message.Replace("$valeur", rdv.GPCMultiplierValue.ToString());
        message = message.Replace("$temps", rdv.durationSeconds.ToString());
        return message;
    }
    void InitRDV(RDV rdv)
    {
        // The flag is set at the end of this method and never cleared in this controller, so an
        // RDV object starts at most once. Repeated calls from popups or minute ticks do nothing.
        if (rdv.initialized) return;
        // For example, 12:00:05.730 plus 300 s gives 12:05:05.730, which the next line trims to
        // 12:05:05.000.
        rdv.timerEnd = DateTime.Now.AddSeconds(rdv.durationSeconds);
        //on met les milli seconde à 0 pour l'affichage
        rdv.timerEnd = rdv.timerEnd.AddMilliseconds(-rdv.timerEnd.Millisecond);

        switch (rdv.type)
        {
            case RDVType.BONUS://experimental / concept

                break;
            case RDVType.MULTIPLIER://multiplier in place
                // Multipliers stack additively: two running RDVs with values 2 and 3 add 5 to the
                // global value.
                BaseActivityService.GlobalGPCMultiplier += rdv.GPCMultiplierValue;
                break;

        }
        // running is set before OnStart fires. The list is re-sorted so the countdown getters and
        // Update see end times in order.
        rdv.running = true;
        rdv.OnStart.Dispatch(null);
        running.Add(rdv);
        SortRunningListByEndDate();
        rdv.initialized = true;
    }
    void EndRDV(RDV rdv)
    {
        //clean
        switch (rdv.type)
        {
            case RDVType.BONUS://experimental / concept

                break;
            case RDVType.MULTIPLIER://multiplier in place
                // Subtracts exactly what InitRDV added. BONUS RDVs change nothing on either side.
                BaseActivityService.GlobalGPCMultiplier -= rdv.GPCMultiplierValue;
                break;

        }
        rdv.running = false;
        rdv.OnEnd.Dispatch(null);
        running.Remove(rdv);
        SortRunningListByEndDate();
    }
    private void SortRunningListByEndDate()
    {
        running.Sort((RDV x, RDV y) => { return DateTime.Compare(x.timerEnd, y.timerEnd); });
    }

    void Update()
    {
        acc += Time.unscaledDeltaTime;
        if (acc >= 1)
        {
            DateTime now = DateTime.Now;

            foreach (RDV rdv in running)
            {
                if (rdv.running)
                {
                    // An RDV ends on the first tick at or after timerEnd, so a run can last up to
                    // about one second longer than durationSeconds.
                    if (now >= rdv.timerEnd)//check rdv end
                    {
                        rdv.completed = true;
                        // Only collected here, because EndRDV removes from running, which would
                        // break this foreach.
                        rdvGarbage.Add(rdv);
                    }
                    else
                    {
                        rdv.OnUpdate.Dispatch(null);
                    }
                }
            }

            acc = 0;
        }



        //this is done after to not mess up with the loop.
        foreach (RDV rdv in rdvGarbage)
        {
            EndRDV(rdv);
        }
        rdvGarbage.Clear();
    }
}

}
