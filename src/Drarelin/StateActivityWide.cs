/*
 * Shows the activity popup for the POV in args[0]. It looks up the ActivityManager registered
 * under the POV name, builds the popup, and keeps the popup's texts, logo, lock gauge and upgrade
 * price in step with that manager through UpdatePopup, which the button handlers call after
 * changing anything. Left and right buttons cycle through activities in unlock order, replacing
 * pov, activityManager and activityService in place rather than switching state. Play goes through
 * the tutorial hook, tears the popup down, tweens the camera to the POV close-up and then switches
 * to StateActivity with the same POV. Back, or a tap outside the UI, tweens back to orbit and
 * switches to StateNavigate.
 */
using HedgehogTeam.EasyTouch;
using Drarelin;
using UnityEngine;

namespace Drarelin
{
    /// <summary>
    /// Activity card state. It locks the camera and hides DrarelinController until Destroy, and a
    /// tap outside the UI returns to navigation.
    /// </summary>
    public class StateActivityWide : GameState
    {
        /// <summary>
        /// pov, activityManager and activityService are replaced by OnSwitchActivity, so every
        /// handler acts on the activity currently shown.
        /// </summary>
        protected POVCollectionItem pov;
        protected ActivityPopup activityPopup;

        protected ActivityManager activityManager;
        protected BaseActivityService activityService;

        public StateActivityWide()
        {

        }

        public override void Initialize()
        {
            base.Initialize();
            pov = (POVCollectionItem)args[0];

            // The camera stays locked while the popup is up; BackToOrbit and StartActivity tween
            // it away.
            game.cameraControl.currentState = CameraControllerState.LOCKED;

            ActivityManager.activityManagerList.TryGetValue(pov.name, out activityManager);
            activityService = activityManager.activityService;

            StartActivityPopup();

            // The tap handler is removed in StartActivity and again in Destroy; removing a
            // delegate that is no longer attached has no effect.
            EasyTouch.On_SimpleTap += EasyTouch_On_SimpleTap;


            // Hidden here and shown again in Destroy.
            DrarelinController.instance.gameObject.SetActive(false);
        }


        private void OnFullZoom()
        {
            // StartActivity's camera tween calls this on arrival, and StateActivity reads pov from
            // args[0].
            game.SwitchToState<StateActivity>(pov);
        }

        private void ZoomedToRegion(POVCollection pov)
        {
            game.SwitchToState<StateActivityWide>(pov);
            pov = null;
        }

        void StartActivityPopup()
        {
            // The popup must exist before UpdatePopup, which writes into it; the handlers attached
            // below are detached in Destroy.
            activityPopup = game.uiManager.CreateActivityPanel(true);

            UpdatePopup();

            activityPopup.onStartButton += OnStartActivityButton;
            activityPopup.onUpgradeButton += OnUpgrade;
            activityPopup.on1MultiUpgradeButton += OnSwitchMultipBtn;
            activityPopup.on10MultiUpgradeButton += OnSwitchMultipBtn;
            activityPopup.on100MultiUpgradeButton += OnSwitchMultipBtn;
            activityPopup.onBackBtn += OnBack;
            activityPopup.onLeftBtn += OnLeft;
            activityPopup.onRightBtn += OnRight;
            activityPopup.onQuestionMarkBtn += OnQuestionMarkBtn;

        }

        void EasyTouch_On_SimpleTap(Gesture gesture)
        {
            // Taps on UI elements are ignored so popup buttons don't also close the state.
            if (!gesture.isOverGui)
            {
                BackToOrbit();
            }
        }
        void BackToOrbit()
        {
            game.cameraControl.TweenBackToOrbit();
            game.SwitchToState<StateNavigate>();
        }

        void OnBack(string btnname)
        {
            BackToOrbit();
        }

        void OnUpgrade(string btnname)
        {

            game = GameController.instance;
            // UpdatePopup is passed as the tutorial callback, and runs again once the level changed.
            game.tutorial.TriggerTutorial(TutoElementType.FIRST_DISPLAY_OF_ACTIVITYPOPUP, UpdatePopup);

            // Upgrade gets the same popup multiplier that UpdatePopup uses for the shown price and
            // PPS gain.
            activityManager.Upgrade(activityPopup.multipBtnInt);
            UpdatePopup();

            Debug.Log("[Upgrade] " + activityManager.activityName + " x" + activityPopup.multipBtnInt);
            AnalyticsManager.SendEvent("Activity_" + activityManager.activityName, "Upgrade_" + activityPopup.multipBtnInt);
        }

        void OnSwitchMultipBtn(string btnname)
        {
            // All three multiplier buttons share this handler; the chosen multiplier is read back
            // from activityPopup.multipBtnInt, so only a redraw is needed.
            UpdatePopup();
        }

        void OnLeft(string btnname) { OnSwitchActivity(-1); }
        void OnRight(string btnname) { OnSwitchActivity(1); }
        void OnStartActivityButton(string btn)
        {
            // StartActivity is handed to the tutorial as its callback rather than called here.
            game.tutorial.TriggerTutorial(TutoElementType.ACT_PLAY_BUTTON, StartActivity, (int)activityManager.activityName);

        }
        void OnQuestionMarkBtn(string btn)
        {
            // Same tutorial element as the play button, with an extra true argument and
            // UpdatePopup as the callback, so its callback only redraws the popup instead of
            // starting the activity.
            game.tutorial.TriggerTutorial(TutoElementType.ACT_PLAY_BUTTON, UpdatePopup, (int)activityManager.activityName, true);
            Debug.Log("Show tuto of " + activityManager.activityName);
            AnalyticsManager.SendPageView(string.Empty, "Tuto", string.Empty + (int)activityManager.activityName);
        }



        void OnSwitchActivity(int add)
        {
            // The code treats unlockOrder as 1-based: minus 1 gives the index into
            // unlockOrderedGameActivitySettings, and the two checks wrap around eight entries,
            // e.g. unlockOrder 1 with add -1 gives -1 and becomes 7, unlockOrder 8 with add 1
            // gives 8 and becomes 0.
            var activityIndex = activityManager.activityLDParams.activitySettings.unlockOrder - 1 + add;
            if (activityIndex == -1)
                activityIndex = 7;
            if (activityIndex == 8)
                activityIndex = 0;

            var acSettings =
                GameController.instance.gameSettings.unlockOrderedGameActivitySettings[activityIndex];

            // The next activity's POV becomes the state's pov, so a later play tweens to that
            // activity's close-up.
            pov = GameController.instance.povs.GetByActivity(acSettings.activityName);
           
       
            ActivityManager.activityManagerList.TryGetValue(pov.name, out activityManager);
            activityService = activityManager.activityService;

            UpdatePopup();


        }

        public void UpdatePopup()
        {

            // Locked activities show the locked panel with a countdown gauge; unlocked ones show
            // level, upgrade price and PPS gain.
            if (activityManager.activityLDParams.locked)
            {
                activityPopup.ContenuActif.SetActive(false);
                activityPopup.ContenuLocked.SetActive(true);

                if (activityManager.activityLDParams.hasStartedOnce)
                {
                    activityPopup.title.text = "\"" + activityManager.displayTitle.Translate(TranslationFailDefault.WARNING) + "\"";
                    activityPopup.currentLevelstr = "pop.activity.level".Translate(TranslationFailDefault.WARNING) + " " + activityManager.activityLDParams.getLevel();

                }
                else
                {
                    //??? means the player hasn't started the activity yet !



                    activityPopup.title.text = "\"" + "???" + "\"";
                    activityPopup.currentLevelstr = "pop.activity.level".Translate(TranslationFailDefault.WARNING) + " " + 0;

                }





                activityPopup.lockedText.text = "pop.activity.locked.desc".Translate(TranslationFailDefault.WARNING);
                activityPopup.playBtnBroken.text = "playbtn".Translate(TranslationFailDefault.WARNING);




                double nbjours = game.gameSettings.nbJours;
                double unlocktime = game.gameSettings.GetActivitySettingByName(activityManager.activityName).unlockTime;
                // curtime is the virtual days passed as a percentage of nbJours, and the gauge
                // fill is 1 - curtime/unlockTime: with 20 of 100 days passed and unlockTime 50,
                // curtime is 20 and the fill is 0.6.
                double curtime = (game.scheduleService.GetVirtualDaysPassed() * 100) / (nbjours);
                activityPopup.JaugeCirculaire.GetComponent<UnityEngine.UI.Image>().fillAmount = 1 - (float)curtime / (float)unlocktime;
                activityPopup.daysBeforeunlockText.text = GetRemainingTime(curtime, unlocktime, nbjours).ToString();

                // Picks the sprite whose name equals the activity name; with no match the logo
                // keeps its previous sprite, and ActivityBroken needs at least eight entries for
                // this loop.
                for (int i = 0; i <= 7; i++)
                {
                    if (game.uiManager.ActivityBroken[i].name == activityManager.activityName.ToString())
                    {
                        activityPopup.logoActivity.overrideSprite = game.uiManager.ActivityBroken[i];
                    }
                }

            }

            else
            {
                activityPopup.ContenuActif.SetActive(true);
                activityPopup.ContenuLocked.SetActive(false);

                activityPopup.title.text = "\"" + activityManager.displayTitle.Translate(TranslationFailDefault.WARNING) + "\"";
                activityPopup.currentLevelstr = "pop.activity.level".Translate(TranslationFailDefault.WARNING) + " " + activityManager.activityLDParams.getLevel();
                activityPopup.upgrade.text = "upgrade".Translate(TranslationFailDefault.WARNING);

                // The PPS gain is ppsPerLevel times the multiplier, e.g. ppsPerLevel 5 at
                // multiplier 10 shows 50.
                activityPopup.pricestr = activityManager.activityLDParams.getNextLevelPrice(activityPopup.multipBtnInt).formatBigNumber(2);
                activityPopup.addPpsstr = (activityManager.activityLDParams.activitySettings.ppsPerLevel *activityPopup.multipBtnInt).formatBigNumber(2);
                activityPopup.playBtn.text = "playbtn".Translate(TranslationFailDefault.WARNING);

                // Same name lookup as the locked branch, over the coloured sprites.
                for (int i = 0; i <= 7; i++)
                {
                    if (game.uiManager.ActivityColored[i].name == activityManager.activityName.ToString())
                    {
                        activityPopup.logoActivity.overrideSprite = game.uiManager.ActivityColored[i];
                    }
                }


                // Affordability only changes the button sprite and the price colour.
                if (activityService.CanUpgrade(activityPopup.multipBtnInt))
                {
                    activityPopup.upgradeBtn.image.sprite = activityPopup.shopBtnColor;
                    activityPopup.price.color = activityPopup.priceTextColor;
                }
                else
                {
                    activityPopup.price.color = activityPopup.disabledPriceTextColor;
                    activityPopup.upgradeBtn.image.sprite = activityPopup.shopBtnDisabled;
                }
            }
            if (activityService == null)
            {
                Debug.Log("Activity service is null for " + activityManager.activityName);
            }

            var ppsTotal = string.Empty;
            var ppsDetailed = string.Empty;

            activityPopup.UpdateTexts(ppsTotal, ppsDetailed);

        }

        void StartActivity()
        {
            // The tap handler is removed before the camera tween so a tap during the tween cannot
            // send the player back to navigation.
            EasyTouch.On_SimpleTap -= EasyTouch_On_SimpleTap;

            game.audioManager.PlaySound(SoundName.BTN_START_MINIJEU,
              SoundPlayType.UNDEFINED);

            game.uiManager.DestroyActivityPopup();
            // Clearing the field makes Destroy skip unhooking events from the destroyed popup.
            activityPopup = null;

            // OnFullZoom runs when the tween reaches the close-up and switches to StateActivity.
            game.cameraControl.StartCameraTweenToPOV(pov.closeup.cameraPOV, OnFullZoom);
        }

        string GetRemainingTime(double currentTimePercent, double unlockTime, double maxTime)
        {
            MonoBehaviour.print((float)unlockTime);
            MonoBehaviour.print((float)currentTimePercent);
            // Remaining time in days is (unlockTime - currentTimePercent) * 2.22, e.g. unlockTime
            // 50 and current 40 give 22.2, shown as 22 with the day abbreviation; below one day it
            // falls to hours, then minutes, then seconds, so 0.5 gives 12 hours.
            var remainingTime = (float)unlockTime * 222f / 100f - (float)currentTimePercent * 222f / 100f;
            MonoBehaviour.print(remainingTime);
            if (remainingTime > 1)
            { return Mathf.Round(remainingTime).ToString() + " " + "pop.activity.lock.days.abreviation".Translate(TranslationFailDefault.WARNING); }
            if (remainingTime > (1f / 24f))
            { return Mathf.Round(remainingTime * 24).ToString() + " " + "pop.activity.lock.hours.abreviation".Translate(TranslationFailDefault.WARNING); }
            if (remainingTime > (1f / 1440f))
            { return Mathf.Round(remainingTime * 1440).ToString() + " " + "pop.activity.lock.min.abreviation".Translate(TranslationFailDefault.WARNING); }

            return Mathf.Round(remainingTime * 86400).ToString() + " " + "pop.activity.lock.sec.abreviation".Translate(TranslationFailDefault.WARNING);
        }

        System.Collections.IEnumerator RefreshEverySec()
        {
            yield return new WaitForSeconds(1f);
            UpdatePopup();
        }

        public override void Destroy()
        {
            // Restores the controller hidden in Initialize.
            DrarelinController.instance.gameObject.SetActive(true);

            EasyTouch.On_SimpleTap -= EasyTouch_On_SimpleTap;
            if (activityPopup != null)
            {
                activityPopup.onStartButton -= OnStartActivityButton;
                activityPopup.onUpgradeButton -= OnUpgrade;
                activityPopup.on1MultiUpgradeButton -= OnSwitchMultipBtn;
                activityPopup.on10MultiUpgradeButton -= OnSwitchMultipBtn;
                activityPopup.on100MultiUpgradeButton -= OnSwitchMultipBtn;
                activityPopup.onBackBtn -= OnBack;
                activityPopup.onLeftBtn -= OnLeft;
                activityPopup.onRightBtn -= OnRight;
                activityPopup.onQuestionMarkBtn -= OnQuestionMarkBtn;
            }

            // DestroyActivityPopup runs even when StartActivity already destroyed the popup.
            game.uiManager.DestroyActivityPopup();

            base.Destroy();
        }
    }
}
