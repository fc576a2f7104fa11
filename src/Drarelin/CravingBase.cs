/*
 * Base behaviour for cravings and relapses ("craquage"). Awake takes the game controller and the
 * island counter and registers the game start and load hooks. Start subscribes to the static
 * success and relapse events, which record analytics and profile counts. The relapse questionnaire
 * chains two popups: the first carries the second in its data, both are queued, and confirming
 * opens the questions screen. A flag blocks a new questionnaire until that flow ends, and relapse
 * actions rewind the counter by the day difference from the schedule service.
 */
using System;
using UnityEngine;

namespace Drarelin
{
    public class CravingBase: MonoBehaviour
    {
        protected GameController game;
        protected CounterObject counter;
        /// <summary>
        /// Set false when the questionnaire starts; only CraquageQuestionsCancelled and
        /// CraquageQuestionsDone set it back to true, so overrides of those must keep doing so.
        /// </summary>
        protected bool CanTriggerQuestionnaire = true;

        public virtual void Awake ()
        {
            game = GameController.instance;
            counter = Island.instance.counter;            
            game.OnGameStart.AddEventListener(OnGameStart,0);
            game.OnGameLoaded.AddEventListener(OnGameLoaded,0);
        }

        public virtual void Start()
        {
            // These are static events, so each instance that has run Start handles every
            // occurrence.
            GameController.OnCravingSuccess += CravingSuccess;
            GameController.OnCraquageMinor += CraquageMinorAnalytics;
            GameController.OnCraquageMajor += CraquageMajorAnalytics;           
        }

        protected virtual void OnGameLoaded()
        {
        }


        protected virtual void OnGameStart()
        {
        }


       

        /*POPUP 1 : DEMANDE SI LE JOUEUR EST VRAIMENT CRAQUÉ*/
        protected virtual void TriggerCraquageQuestionnairePopup()
        {
            // While a questionnaire flow is open, further triggers are ignored.
            if(!CanTriggerQuestionnaire)
            {
                return;
            }

            CanTriggerQuestionnaire = false;
            string message = UIPopupManager.ReplaceMessageVariables("pop.craque.message1".Translate());
            UIPopupData pop = new UIPopupData();

            pop.name = "craquage1";
            pop.title = "pop.craque.title1".Translate();
            pop.message = message;
            pop.btn1Label = "pop.craque.ok1".Translate();
            pop.btn2Label = "pop.craque.cancel1".Translate();
            pop.btn1Action = OnCraquageOk;
            // The first popup's cancel does nothing itself; the second popup, queued right after
            // it, offers the cancel path that resets the flag.
            pop.btn2Action = null;

            var data = SecondPopup();
            // Keeping the second popup here lets OnCraquageOk close it when the player confirms on
            // the first one.
            pop.data = data;

            game.uiManager.popupManager.EnqueuePopup(pop);
            game.uiManager.popupManager.EnqueuePopup(data);

        }

        private UIPopupData SecondPopup()
        {
            string message = "pop.craque.message2".Translate();

            // The penalty is rounded up, e.g. 2.1 becomes 3, and that number replaces every "$" in
            // the message.
            int pts = Mathf.CeilToInt((float)game.scheduleService.GetCraquagePenalty(false));
            message = message.Replace("$", pts.ToString());
            

            var pop = new UIPopupData() {
                name = "craquage1", 
                title = "pop.craque.title2".Translate(), 
                message = message,
                btn1Label = "pop.craque.ok2".Translate(), 
                btn2Label = "pop.craque.cancel2".Translate(),
                btn1Action = OnCraquageOk,
                btn2Action = CraquageQuestionsCancelled
            };
            return pop;
        }

        protected virtual void OnCraquageOk(UIPopupData pop)
        {
            // The second popup's data is never set, so confirming on it closes nothing extra; only
            // the first popup carries one to close.
            if(pop.data is UIPopupData)
            {
                var previousPop = (UIPopupData)pop.data;
                game.uiManager.popupManager.Close(previousPop,false);
            }

            Debug.Log("OnCraquageOk");
            
            // Queued through the popup manager instead of opening the screen directly.
            game.uiManager.popupManager.EnqueueAction(LaunchCraquageQuestions);
        }

        private void LaunchCraquageQuestions()
        {
            var screen = game.uiManager.CreateScreen<UIQestionsCraquage>();
            screen.OnExit = OnQuestionaireExit;
            screen.OnDone = CraquageQuestionsDone;
        }

        private void OnQuestionaireExit()
        {
            // Leaving the questions screen shows the second popup again, so the flag stays false
            // until the player cancels there or finishes the questions.
            UIPopupData pop = SecondPopup();
            game.uiManager.popupManager.EnqueuePopup(pop);
        }

        protected virtual void CraquageQuestionsCancelled(UIPopupData popupData)
        {
            CanTriggerQuestionnaire = true;
        }

        protected virtual void CraquageQuestionsDone()
        {
            CanTriggerQuestionnaire = true;
        }

        /*SERIE D'ACTIONS POUR CRAQUAGE ALLEGE OU PRINCIPLE*/
        protected virtual void DoCraquageAllege()
        {
            // In the DRARELIN_PARK game type, the schedule and counter are left unchanged.
            if(game.gameSettings.gameType == GameType.DRARELIN_PARK)
            {
                return;
            }

            double dayDiff = game.scheduleService.DoCraquage(true);
            DoCounterUpdate(dayDiff);
        }

        protected virtual void DoCraquageFull()
        {
            if(game.gameSettings.gameType == GameType.DRARELIN_PARK)
            {
                return;
            }

           double dayDiff = game.scheduleService.DoCraquage(false);
           DoCounterUpdate(dayDiff);
        }

        protected virtual void DoCounterUpdate(double dayDiff)
        {
            // The day difference is negated, e.g. a dayDiff of 2 launches the cinematic with -2.
            counter.LaunchCinematic(-dayDiff, OnCounterCinematicComplete);
        }

        /*ANALYTICS FUNCTIONS*/
        protected virtual void CraquageMinorAnalytics()
        {
            game.analytics.QueueEvent(EVENT_CATEGORY.General, EVENT_TYPE.Craquage);
            game.analytics.QueueEvent(EVENT_CATEGORY.General, EVENT_TYPE.CraquageMinor);
        }

        protected virtual void CraquageMajorAnalytics()
        {
            game.analytics.QueueEvent(EVENT_CATEGORY.General, EVENT_TYPE.Craquage);
            game.analytics.QueueEvent(EVENT_CATEGORY.General, EVENT_TYPE.CraquageMajor);
        }

        protected virtual void CravingSuccess()
        {
            Debug.Log("[CravingBase] craving success");
            // The profile counter is changed in memory, and the save is then marked dirty so it
            // can be written.
            game.playerProfileService.profileData.cravingSuccessCounter++;
            game.analytics.QueueEvent(EVENT_CATEGORY.General, EVENT_TYPE.CravingSuccess);
            game.scheduleService.scheduler.TriggerActionEvent(SchedulerEventManager.ActionEventName.CRAVING_END);
            game.SetSaveDirty(false);
        }

        /// <summary>
        /// The completion callback for the counter cinematic does nothing here.
        /// </summary>
        private void OnCounterCinematicComplete() 
        {
            return;
        }


        public virtual void OnDestroy() {}
    }
}
