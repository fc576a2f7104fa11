/*
 * Base MonoBehaviour for tapping activities that ties one ActivityManager to a shared on-screen
 * UI, touch input and session statistics. Awake caches the game singletons. Init then loads the
 * common UI prefab and subscribes to touch, coin-gain, multiplier and per-second timer events, and
 * OnDestroy unsubscribes from them again. PlayUpdate reads commonActivityUI.barUI without a null
 * check, so Init (or the inspector) must have set commonActivityUI before the first in-focus
 * frame. Touches mark the player active, and a realtime timer marks them inactive again, which
 * splits gains and time into active and passive parts. ActivityExit packs these figures into an
 * ActivityBehaviourEndEventData and queues it to analytics.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using HedgehogTeam.EasyTouch;
using Newtonsoft.Json;

namespace Drarelin
{
    /// <summary>
    /// Base for all tapping Activities.
    /// </summary>
    
    public class ActivityBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Realtime seconds after the last touch-up before the player counts as inactive. It is
        /// static, so every activity shares it, and each PlayerActiveTimer run reads it when it
        /// starts waiting.
        /// </summary>
        public static float playerInactivityRelease = 3.0f;

#region Delegates
        /// <summary>
        /// Delegate type for OnExit, which OnBackButton invokes.
        /// </summary>
        public delegate void OnActivityAction();
#endregion

#region ActivityBehaviour_Property
        /// <summary>
        /// Set by Init, and most members dereference it without a check, so they expect Init to
        /// have run.
        /// </summary>
        [HideInInspector] public ActivityManager activityManager;
        [HideInInspector] public ActivityUI activityUI;
        /// <summary>
        /// RectTransform of the instantiated common UI. It is the parent for combo displays, big
        /// hit texts and the non-Boxe activity UI, and stays null when no resource name is set, in
        /// which case PopCombo returns early.
        /// </summary>
        [HideInInspector] public RectTransform commonActivityUIRect;
        /// <summary>
        /// Empty GameObject that SetupSubObject creates on a plane in front of the camera.
        /// OnDestroy destroys it.
        /// </summary>
        protected GameObject subObject;
        public CommonActivityUI commonActivityUI;
        protected Coin3DSpawner coinSpawner3D;
        [HideInInspector] public UIMenu menuHandler;
        [HideInInspector] public Service service;
        [HideInInspector] public CoinService coinService;
        protected GameController game;
        /// <summary>
        /// Finger indices currently pressed outside UI elements, used to ignore a repeated
        /// touch-down from the same finger.
        /// </summary>
        protected List<int> fingersDown = new List<int>();
        /// <summary>
        /// Raised by OnBackButton; listeners decide what leaving the activity does.
        /// </summary>
        public OnActivityAction OnExit;

        /// <summary>
        /// Set true in Init; the base class itself never reads it.
        /// </summary>
        protected bool initialized = false;
        /// <summary>
        /// World distance from the camera used by SetupSubObject. A non-NaN argument to
        /// SetupSubObject overwrites it.
        /// </summary>
        protected float subObjectDistanceToCamera = 30.0f;
        protected DrarelinController drarelin;
        /// <summary>
        /// Prefab name under Resources/activity/ for the common UI. Null or empty makes Init skip
        /// creating the UI and only log a warning.
        /// </summary>
        protected string commonActivityUIResourceName = "CommonActivityUI";
        /// <summary>
        /// When true, Init calls SetupSubObject with the current distance.
        /// </summary>
        protected bool createSubObjectOnInit;
        /// <summary>
        /// Frustum height and width at the sub object's distance, filled by SetupSubObject and used
        /// for the editor gizmo box.
        /// </summary>
        [HideInInspector] public float cameraHeightRange, cameraWidthRange;
        protected DateTime initDate;

        // player stats
        protected double activityBehaviourTotalGains = 0;
        /// <summary>
        /// OnCoinGain counts a gain as active only when the player is active and the gain came from
        /// a click; every other gain is passive. The total is always the sum of both.
        /// </summary>
        protected double activityBehaviourPassiveGains = 0;
        protected double activityBehaviourActiveGains = 0;
        /// <summary>
        /// Unscaled seconds spent inactive during in-focus frames. ActivityExit subtracts it from
        /// sessionTime to get active time.
        /// </summary>
        protected double playerPassiveTimeAccumulator = 0;

        // RI
        protected double coinPerSecond = 0;
        /// <summary>
        /// Running sum of gainsLastSecond. OnCoinGain adds to it and PlayUpdate subtracts when it
        /// drops an entry, so it stays equal to the list's sum.
        /// </summary>
        protected double totalGainLastSecond = 0;
        /// <summary>
        /// Time.fixedTime of the last MultiplierChange; PlayUpdate times the combo display phases
        /// from it.
        /// </summary>
        protected float lastComboChange = 0;
        
        /// <summary>
        /// Sum of the deltas from the seconds timer since this behaviour subscribed. It is reported
        /// for successes and added to the service's accumulated time on exit.
        /// </summary>
        private double sessionTime = 0;
        /// <summary>
        /// Counts deltas since the last session-time success report and is reset to 0 after each
        /// report.
        /// </summary>
        private double secondAcc = 0;

        private bool _playerActive = true;
        /// <summary>
        /// The setter writes only on a real change and has no other effect. The touch-down handler
        /// sets it to true and PlayerActiveTimer sets it to false.
        /// </summary>
        protected bool playerIsActive
        {
            get
            {
                return _playerActive;
            }
            set
            {
                if (this._playerActive != value)
                {
                    this._playerActive = value;
                }
            }
        }
        
        /// <summary>
        /// Handle to the running inactivity coroutine, kept so that a restart can stop the previous
        /// countdown.
        /// </summary>
        private IEnumerator playerActiveTimerCoroutineRef;
        /// <summary>
        /// Parallel to gainsTimeLastSecond: index i of both lists describes the same gain. Entries
        /// are appended with Time.fixedTime, so times ascend and the oldest entry is at index 0.
        /// </summary>
        protected List<double> gainsLastSecond = new List<double>();
        protected List<float> gainsTimeLastSecond = new List<float>();
        /// <summary>
        /// Combo scale set by MultiplierChange. A value above 1 selects the up-combo styling in
        /// PlayUpdate; 1 or below selects the down-combo colors.
        /// </summary>
        protected float scaleTarget = 1;
        /// <summary>
        /// -1 until the first label is written. The last price is cached so the translated,
        /// formatted label is rebuilt only when the price changes.
        /// </summary>
        private double LastNextLevelPrice = -1;
        /// <summary>
        /// Multiplier shown by the previous PopCombo, -1 before the first pop; it decides between
        /// the normal and the low combo sound.
        /// </summary>
        private int lastComboPopped = -1;
        
        /// <summary>
        /// Running big-hit text animations. Finished ones are pruned in PlayUpdate, and OnDestroy
        /// stops and destroys any that remain.
        /// </summary>
        private List<BigHitTextAnim> bighittextAnimations = new List<BigHitTextAnim>();
        /// <summary>
        /// Scratch list used to remove finished animations after enumeration, since removing while
        /// enumerating the list would throw.
        /// </summary>
        private List<BigHitTextAnim> bighittextAnimationsGc = new List<BigHitTextAnim>();
#endregion

        /// <summary>
        /// Runs before Init, so game and coinSpawner3D are already set when Init uses them.
        /// </summary>
        public virtual void Awake()
        {
            this.game = GameController.instance;
            this.coinSpawner3D = Coin3DSpawner.instance;
        }

        /// <summary>
        /// Saves the activity service's data first, then reports the success under this activity's
        /// name.
        /// </summary>
        public void TriggerSuccess(GameSuccessType type, double value)
        {
            activityManager.activityService.SaveActivityServiceData();
            this.game.gameSuccess.TriggerSuccess(activityManager.activityName, type, value);
        }

        /// <summary>
        /// Only click gains play a sound; AUTO_ADD and every other update type stay silent.
        /// </summary>
        public virtual void CoinGainPlaySound(CountUpdateType type)
        {
            if(type == CountUpdateType.AUTO_ADD) {}
            else if (type == CountUpdateType.ON_CLICK)
            {
                this.game.audioManager.PlaySound(SoundName.FARMING_PIECE);
            }
        }

        /// <summary>
        /// Subscribes to menu visibility only when the current UI handler is a UIMenu. Otherwise
        /// menuHandler stays null, and OnDestroy checks for that before unsubscribing.
        /// </summary>
        public virtual void Start()
        {
            if(this.game.uiManager.getCurrentUIHandler() is UIMenu)
            {
                menuHandler = (UIMenu)this.game.uiManager.getCurrentUIHandler();
                menuHandler.onVisibleChanged += OnMenuVisibleChanged;
            }
        }

        /// <summary>
        /// Hides or shows the common UI through CanvasGroup alpha alone, so it stays active.
        /// Interactable and raycast blocking are left unchanged.
        /// </summary>
        void OnMenuVisibleChanged(bool visible)
        {
            if(this.commonActivityUIRect != null){
            CanvasGroup group = this.commonActivityUIRect.gameObject.GetComponent<CanvasGroup>();
                if(group != null)
                {
                    group.alpha = visible ? 1.0f : 0.0f;
                }
            }
        }

        /// <summary>
        /// Order matters: the manager, drarelin and coin service are set first, then the UI is
        /// created, then events are hooked, because the immediate OnGlobalGPCMultiplierChange call
        /// writes to commonActivityUI.
        /// </summary>
        public virtual void Init(ActivityManager mngr)
        {
            activityManager = mngr;
            this.initialized = true;
            this.drarelin = DrarelinController.instance;
            this.coinService = this.game.services.GetService<CoinService>(ServiceNames.Coins);
            // instanciate a common template UI for the activity
            if (!string.IsNullOrEmpty(this.commonActivityUIResourceName))
            {
                GameObject commonUIPrefab = Resources.Load<GameObject>("activity/" + this.commonActivityUIResourceName);
                // The loaded prefab is replaced by its clone, so later code works on the scene
                // instance.
                commonUIPrefab = GameObject.Instantiate(commonUIPrefab);
                commonActivityUI = commonUIPrefab.GetComponent<CommonActivityUI>();
                commonActivityUIRect = commonActivityUI.GetComponent<RectTransform>();
                // worldPositionStays is false, so the prefab keeps its own anchors and offsets
                // under the free canvas.
                commonActivityUI.GetComponent<RectTransform>().SetParent(game.uiManager.freeCanvas, false);
                commonActivityUI.backButton.onClick.AddListener(OnBackButton);
                commonActivityUI.upgradeButton.onClick.AddListener(OnUpgrade);
            }
            else
            {
                Debug.LogWarning("[ActivityBehaviour " + this.name + " has no UI resource defined.");
            }

            if(this.createSubObjectOnInit) { SetupSubObject(); }
            EasyTouch.On_TouchDown += EasyTouch_On_TouchDown;
            EasyTouch.On_TouchUp += EasyTouch_On_TouchUp;
            
            this.activityManager.OnCoinGain += OnCoinGain;
            activityManager.activityService.OnMultiplierChange += OnMultiplierChange;
            // The same multiplier event drives both the max-combo count and the gain-display hook.
            activityManager.activityService.OnMultiplierChange += OnGainChange;
            BaseActivityService.OnGlobalGPCMultiplierChange += OnGainChange;
            BaseActivityService.OnGlobalGPCMultiplierChange += OnGlobalGPCMultiplierChange;
            // Called once directly so the global multiplier badge matches the current value before
            // any change event arrives.
            OnGlobalGPCMultiplierChange();
            this.initDate = System.DateTime.UtcNow;
            // Starting the timer here means a player who never touches becomes inactive after
            // playerInactivityRelease seconds.
            this.StartPlayerInactiveTimer();

            // OnDestroy removes this subscription first.
            this.game.scheduleService.secondsTimer.OnInterval += OnSecond;
        }

        /// <summary>
        /// The badge is hidden while the global multiplier is 1 or less; a multiplier of 3 shows as
        /// "x3".
        /// </summary>
        protected virtual void OnGlobalGPCMultiplierChange()
        {
            if (BaseActivityService.GlobalGPCMultiplier <= 1)
            {
                this.commonActivityUI.barUI.globalMult.gameObject.SetActive(false);
            }
            else
            {
                this.commonActivityUI.barUI.globalMult.gameObject.SetActive(true);
                this.commonActivityUI.barUI.globalMultText.text = "x" + BaseActivityService.GlobalGPCMultiplier.ToString();
            }
        }

        /// <summary>
        /// secondAcc is tested before it is incremented. With 1-second deltas the first report
        /// comes on the 12th tick (the check sees 11), and after a reset each later report comes 10
        /// ticks on.
        /// </summary>
        protected virtual void OnSecond(double delta)
        {
            sessionTime += delta;
            if (secondAcc > 10.0)
            {
                this.game.gameSuccess.TriggerSuccess(activityManager.activityName, GameSuccessType.SESSION_TIME, sessionTime);
                // ACC_TIME adds the total from earlier sessions stored on the service;
                // ActivityExit adds this session's time to that total.
                this.game.gameSuccess.TriggerSuccess(activityManager.activityName, GameSuccessType.ACC_TIME, sessionTime + activityManager.activityService.accumulatedSessionTime);
                secondAcc = 0.0;
            }
            secondAcc += delta;
        }
        
        /// <summary>
        /// Success-time checks run only while the app has focus. CheckGameSuccessTime is an empty
        /// hook in this class.
        /// </summary>
        public virtual void FixedUpdate()
        {
            if (game.AppIsInFocus)
            {
                this.CheckGameSuccessTime();
            }
        }

        protected virtual void CheckGameSuccessTime()
        {
        }

        /// <summary>
        /// Runs the gain-change hook once so subclasses can show their initial gain values.
        /// </summary>
        public virtual void PostInit()
        {
            this.OnGainChange();
        }

        /// <summary>
        /// Chooses each frame between the play and pause hooks, depending on whether the app has
        /// focus.
        /// </summary>
        private void Update()
        {
            if (game.AppIsInFocus)
            {
                this.PlayUpdate();
            }
            else
            {
                this.PauseUpdate();
            }
        }

        public virtual void PauseUpdate()
        {
        }

        public virtual void PlayUpdate()
        {
            // Uses CanUpgrade(1) and the next-level price for one level, matching OnUpgrade, which
            // upgrades one level at a time.
            if (this.activityManager != null && this.activityManager.activityService != null && this.commonActivityUI.upgradeButton != null)
            {
                this.commonActivityUI.upgradeButton.interactable = this.activityManager.activityService.CanUpgrade(1);
                double nextLevelPrice = this.activityManager.activityLDParams.getNextLevelPrice(1);
                if (LastNextLevelPrice == -1 || LastNextLevelPrice != nextLevelPrice)
                {
                    this.commonActivityUI.upgradeButtonLabel.text = "upgrade".Translate(TranslationFailDefault.WARNING) + " ( " + NumberFormat.formatBigNumber(nextLevelPrice, 2, 3) + " )";
                    LastNextLevelPrice = nextLevelPrice;
                }
            }

            //Update the GlobalMultiplier
            if (this.commonActivityUI.barUI.globalMult.gameObject.activeSelf)
            {
                // The slider drains toward 0 as the countdown to the end of the last RDV runs out;
                // its maximum is that RDV's duration.
                float nextRDV = (float)this.game.rdvController.GetCountDownToLastRDVEndSeconds();
                float maxRDV =  (float)game.rdvController.GetLastRDVDuration();
                this.commonActivityUI.barUI.globalMult.maxValue = maxRDV;
                this.commonActivityUI.barUI.globalMult.value = nextRDV;
            }

            if (!playerIsActive)
            {
                // Counts only in-focus frames, since PlayUpdate runs only then, and uses unscaled
                // time so the time scale does not change the total.
                playerPassiveTimeAccumulator += Time.unscaledDeltaTime;
            }

            // First pass collects finished animations; the second removes them, because the first
            // list cannot change while it is being enumerated.
            foreach (var item in bighittextAnimations)
            {
                if (item.done)
                {
                    bighittextAnimationsGc.Add(item);
                }
            }

            foreach(var item in bighittextAnimationsGc)
            {
                bighittextAnimations.Remove(item);
            }
            bighittextAnimationsGc.Clear();

            // cps
            this.coinPerSecond = 0;
            // The coin rate sums the RI of every unlocked activity, not only this one, and is
            // rebuilt from zero every frame.
            foreach (KeyValuePair<ActivityName, ActivityManager> item in ActivityManager.activityManagerList)
            {
                if (!item.Value.isLocked)
                {
                    this.coinPerSecond += item.Value.activityService.GetActivityRI();
                }
            }
            
            //Update Coin/sec Count
            for (int i = 0; i < gainsTimeLastSecond.Count; i++)
            {
                // Drops gains older than 0.8 s from the front of the window and stops at the first
                // recent one. The i-- undoes the i++, so the loop keeps checking index 0. Example:
                // times 5.0, 5.5, 6.0 at fixedTime 5.9: 5.8 < 5.9 removes 5.0, and 6.3 is not
                // below 5.9, so the loop stops.
                if (gainsTimeLastSecond[0] + 0.8f < Time.fixedTime)
                {
                    totalGainLastSecond -= gainsLastSecond[0];
                    gainsLastSecond.Remove(gainsLastSecond[0]);
                    gainsTimeLastSecond.Remove(gainsTimeLastSecond[0]);
                    i--;
                }
                else
                {
                    break;
                }
            }
            if (gainsTimeLastSecond.Count != 0)
            {
                // Scale is 1 plus half the ratio of recent gains to rigFactor times the coin rate.
                // Example: gains 20, rigFactor 2, rate 10 give a ratio of 1 and a scale of 1.5.
                // Scale is capped at 1.5, then lerped back to 1 over about a second after the
                // newest gain.
                float newScale = (1 + (float)(totalGainLastSecond / (this.game.gameSettings.rigFactor * coinPerSecond)) / 2);
                this.commonActivityUI.coinRateTransform.transform.localScale = Vector3.Lerp(newScale < 1.5 ? Vector3.one * newScale : Vector3.one * 1.5f, Vector3.one, Time.fixedTime - gainsTimeLastSecond[gainsTimeLastSecond.Count - 1] + 0.01f);
            }

            //Update GPC Count
            float comboHoldTime = 1;
            float lerpFactor = 8;
            // Combo display phases are timed from lastComboChange, which MultiplierChange sets.
            // For the first second (comboHoldTime) it holds at scaleTarget. Then comes a 0.25 s window in
            // which the Lerp factor is elapsed * 8. Because Lerp clamps, the display settles after
            // 0.125 s. After that the fonts return to the default. Example: change at 10.0, at
            // 11.1 the factor is 0.1 * 8 = 0.8.
            if(Time.fixedTime - comboHoldTime - lastComboChange < 0)
            {
                // Hold phase: the container is scaled to scaleTarget. An up-combo gets the up font
                // and a -15° tilt; otherwise the texts are tinted with the down-combo color.
                this.commonActivityUI.barUI.currentGameMultContainer.transform.localScale = scaleTarget * Vector3.one;
                this.commonActivityUI.barUI.currentGameMult.color = Color.white;
                this.commonActivityUI.barUI.currentGameMultUnit.color = Color.white;

                if(scaleTarget > 1)
                {
                    this.commonActivityUI.barUI.currentGameMult.font = this.commonActivityUI.barUI.upComboFont;
                    this.commonActivityUI.barUI.currentGameMult.fontSize = 85;

                    this.commonActivityUI.barUI.currentGameMultUnit.font = this.commonActivityUI.barUI.upComboFont;
                    this.commonActivityUI.barUI.currentGameMultUnit.fontSize = 60;
                    this.commonActivityUI.barUI.currentGameMultContainer.transform.rotation = Quaternion.Euler(new Vector3(0f,0f,-15f)); 
                }
                else
                {
                    this.commonActivityUI.barUI.currentGameMult.color = this.commonActivityUI.barUI.downCombo;
                    this.commonActivityUI.barUI.currentGameMultUnit.color = this.commonActivityUI.barUI.downCombo;
                }
                    
            }
            else if(Time.fixedTime - comboHoldTime - lastComboChange <= 0.25f)
            {
                // Settling phase: scale, and for an up-combo the tilt, move back toward 1 and 0°.
                // A non-up combo fades its color toward white instead.
                this.commonActivityUI.barUI.currentGameMultContainer.transform.localScale = Vector3.Lerp(scaleTarget * Vector3.one, Vector3.one, (Time.fixedTime - comboHoldTime - lastComboChange) * lerpFactor);
                if(scaleTarget > 1)
                {
                    this.commonActivityUI.barUI.currentGameMultContainer.transform.rotation = Quaternion.Euler(Vector3.Lerp(new Vector3(0f,0f,-15f), Vector3.zero, (Time.fixedTime - comboHoldTime - lastComboChange) * lerpFactor));
                }
                else
                {
                    // The start color is downCombo when scaleTarget is below 1 and upCombo when it
                    // is exactly 1.
                    this.commonActivityUI.barUI.currentGameMult.color = Color.Lerp(scaleTarget < 1 ? this.commonActivityUI.barUI.downCombo : this.commonActivityUI.barUI.upCombo, Color.white, (Time.fixedTime - comboHoldTime - lastComboChange) * lerpFactor);
                    this.commonActivityUI.barUI.currentGameMultUnit.color = Color.Lerp(scaleTarget < 1 ? this.commonActivityUI.barUI.downCombo : this.commonActivityUI.barUI.upCombo, Color.white, (Time.fixedTime - comboHoldTime - lastComboChange) * lerpFactor);
                }
            }
            else
            {
                // Final phase: fonts and sizes return to the defaults. Scale and rotation keep the
                // values the settling phase left.
                this.commonActivityUI.barUI.currentGameMult.font = this.commonActivityUI.barUI.defaultComboFont;
                this.commonActivityUI.barUI.currentGameMult.fontSize = 85;
                this.commonActivityUI.barUI.currentGameMultUnit.font = this.commonActivityUI.barUI.defaultComboFont;
                this.commonActivityUI.barUI.currentGameMultUnit.fontSize = 60;
            }
        }

        /// <summary>
        /// The NaN default means "keep the current distance". A second call logs an error and
        /// leaves the existing sub object as it is.
        /// </summary>
        protected virtual void SetupSubObject(float subObjDistanceToCamera = float.NaN)
        {
            if (this.subObject != null)
            {
                Debug.LogError("[ActivityBehaviour] sub object already exists.");
                return;
            }
            if(!float.IsNaN(subObjDistanceToCamera))
            {
                subObjectDistanceToCamera = subObjDistanceToCamera;
            }
            this.subObject = new GameObject();
            this.subObject.name = this.name + " (SubObject)";

            // Places the sub object on the plane at that distance, then records the visible
            // frustum size there for the gizmo.
            CameraUtils.MoveTransformTo2DPlane(this.subObject.transform, this.game.cameraControl.cam, this.subObjectDistanceToCamera);
            this.cameraHeightRange = CameraUtils.getFrustumHeight(this.game.cameraControl.cam, subObjectDistanceToCamera);
            this.cameraWidthRange = CameraUtils.getFrustumWidth(this.game.cameraControl.cam, subObjectDistanceToCamera);
        }

        /// <summary>
        /// Editor-only aid: draws a thin wire box the size of the visible frustum slice at the sub
        /// object. The previous Gizmos.matrix is restored afterwards.
        /// </summary>
        protected virtual void OnDrawGizmos()
        {
            if (this.subObject != null)
            {
                Gizmos.color = Color.black;
                Vector3 position = this.subObject.transform.position;
                Quaternion rotation = this.subObject.transform.rotation;

                var oldMatrix = Gizmos.matrix;	
                var trs = Matrix4x4.TRS(position, rotation , Vector3.one);
                Gizmos.matrix = trs;
                Gizmos.DrawWireCube(
                    Vector3.zero,           /* center */
                    Vector3.right * this.cameraWidthRange + Vector3.up * this.cameraHeightRange + Vector3.forward * 0.15f
                );
                Gizmos.matrix = oldMatrix;            
            }
        }

        /// <summary>
        /// Touches over UI elements and repeats from a finger already down are ignored. Otherwise
        /// the finger is recorded, the player marked active, and the subclass hook called.
        /// </summary>
        private void EasyTouch_On_TouchDown(Gesture gesture)
        {
            if (gesture.IsOverUIElement())
            {
                return;
            }
            int fingerIndex = gesture.fingerIndex;
            if (fingersDown.Contains(fingerIndex))
                return;
            fingersDown.Add(fingerIndex);
            OnTouchDownTimerAction(gesture);
            OnTouchDown(gesture);
        }

        /// <summary>
        /// Touch-up is always handled, even over UI or for fingers never recorded, so each release
        /// restarts the inactivity countdown.
        /// </summary>
        private void EasyTouch_On_TouchUp(Gesture gesture)
        {
            int fingerIndex = gesture.fingerIndex;
            if (fingersDown.Contains(fingerIndex))
                fingersDown.Remove(fingerIndex);
            OnTouchUpTimerAction(gesture);
            OnTouchUp(gesture);
        }

        private void OnTouchDownTimerAction(Gesture gesture)
        {
            playerIsActive = true;
        }

        private void OnTouchUpTimerAction(Gesture gesture)
        {
            StartPlayerInactiveTimer();
        }

        protected virtual void OnTouchDown(Gesture gesture)
        {
        }

        protected virtual void OnTouchUp(Gesture gesture)
        {
        }

        /// <summary>
        /// Only one countdown runs at a time. Example: with the 3 s default, releases at 10 s and
        /// 12 s make the player inactive at 15 s.
        /// </summary>
        protected void StartPlayerInactiveTimer()
        {
            if (playerActiveTimerCoroutineRef != null)
            {
                StopCoroutine(playerActiveTimerCoroutineRef);
            }
            StartCoroutine(playerActiveTimerCoroutineRef = PlayerActiveTimer());
        }

        /// <summary>
        /// Waits in realtime so the time scale does not stretch the inactivity delay.
        /// </summary>
        private IEnumerator PlayerActiveTimer()
        {
            yield return new WaitForSecondsRealtime(playerInactivityRelease);
            playerIsActive = false;
        }

        /// <summary>
        /// Casts a screen ray through the camera control with the given mask. It returns the hit
        /// collider's GameObject, or null when nothing is hit.
        /// </summary>
        protected GameObject GetObjectUnderGesture(Gesture gesture, LayerMask mask)
        {
            Vector3 touchPos = game.camera.ScreenToWorldPoint(new Vector3(gesture.position.x, gesture.position.y, -game.camera.transform.position.z));
            var result = this.game.cameraControl.CastScreenRay(gesture.position, mask);
            if (result.Key)
            {
                RaycastHit hit = result.Value;
                Collider col = hit.collider;
                return col.gameObject;
            }
            return null;
        }

        /// <summary>
        /// The multiplier is truncated to int and nothing pops at 1 or below. The normal sound
        /// plays on the first pop or when the value has not dropped; a lower value plays COMBOLOW.
        /// Example: previous 4, now 3 plays COMBOLOW.
        /// </summary>
        public virtual void PopCombo()
        {
            if (this.commonActivityUIRect == null)
            {
                Debug.LogWarning("Can't pop combo without a commonActivityUIRect");
                return;
            }
            int multiplier = (int)activityManager.activityService.ActivityMultiplier;
            
            if (multiplier <= 1) return;

            if (lastComboPopped < 0 || multiplier >= lastComboPopped)
            {
                GameController.instance.audioManager.PlaySound(SoundName.COMBO);
            }
            else
            {
                GameController.instance.audioManager.PlaySound(SoundName.COMBOLOW);
            }

            var comboDisplay = CreateComboDisplay();
            comboDisplay.rect.SetParent(this.commonActivityUIRect.transform, false);
            comboDisplay.SetComboValue(multiplier);
            comboDisplay.Pop();
            
            lastComboPopped = multiplier;
        }

        /// <summary>
        /// Subclasses can override this to supply a different combo display; the base clones the
        /// shared prefab.
        /// </summary>
        protected virtual UIComboDisplay CreateComboDisplay()
        {
            return GameObject.Instantiate(activityManager.sharedProperties.comboDisplay);
        }

        /// <summary>
        /// Each time the multiplier equals its maximum, the service's count goes up by one and is
        /// reported. TriggerSuccess saves service data first.
        /// </summary>
        public virtual void OnMultiplierChange()
        {
            if(activityManager.activityService.ActivityMultiplier == activityManager.activityService.maxActivityMultiplier){
                activityManager.activityService.nbComboMaxReached ++;
                this.TriggerSuccess(GameSuccessType.NB_COMBO_MAX, activityManager.activityService.nbComboMaxReached);
            }
        }

        /// <summary>
        /// Starts the hold phase that PlayUpdate times from lastComboChange. It clears the up-combo
        /// font and tilt so each change starts from the default look; dif becomes the target scale.
        /// </summary>
        public virtual void MultiplierChange(float dif)
        {
            this.lastComboChange = Time.fixedTime;
            this.commonActivityUI.barUI.currentGameMult.font = this.commonActivityUI.barUI.defaultComboFont;
            this.commonActivityUI.barUI.currentGameMultUnit.font = this.commonActivityUI.barUI.defaultComboFont;
            this.commonActivityUI.barUI.currentGameMultContainer.transform.rotation = Quaternion.Euler(Vector3.zero);
            scaleTarget = dif;
        }

        public virtual void OnGainChange()
        {
        }

        /// <summary>
        /// The manager reports gains from any activity, so only those for this activity are
        /// counted. Each counted gain also enters the 0.8 s window that PlayUpdate uses to scale
        /// the coin rate.
        /// </summary>
        public virtual void OnCoinGain(double inc, CountUpdateType type, CoinParticle particle, ActivityName sourceActivity)
        {
            if (sourceActivity != this.activityManager.activityName)
                return;
            if (playerIsActive && type == CountUpdateType.ON_CLICK)
            {
                activityBehaviourActiveGains += inc;
            }
            else
            {
                activityBehaviourPassiveGains += inc;
            }
            activityBehaviourTotalGains += inc;
            CoinGainPlaySound(type);
            gainsLastSecond.Add(inc);
            gainsTimeLastSecond.Add(Time.fixedTime);
            totalGainLastSecond += inc;
        }
        
        /// <summary>
        /// Does nothing when OnExit has no listeners.
        /// </summary>
        protected void OnBackButton()
        {
            if (OnExit != null)
            {
                OnExit();
            }
        }

        /// <summary>
        /// Upgrades by one level, then runs the gain hook so the displays show the new values.
        /// </summary>
        protected virtual void OnUpgrade()
        {
            this.activityManager.Upgrade(1);
            this.OnGainChange();
        }

        /// <summary>
        /// Loads only once. Names containing "Boxe" are parented to the boxe canvas; all others go
        /// under the common UI, which must exist by then.
        /// </summary>
        protected void LoadActivityUI(string name)
        {
            if (activityUI != null)
                return;
            var template = Resources.Load<ActivityUI>("ui/activity/" + name);
            this.activityUI = GameObject.Instantiate(template);
            if (!name.Contains("Boxe"))
                this.activityUI.rect.SetParent(this.commonActivityUIRect.transform, false);
            else
            {
                this.activityUI.rect.SetParent(game.uiManager.boxeUICanvas.transform, false);
            }
        }

        /// <summary>
        /// Detaches and destroys at once. Unity then treats activityUI as null, so the second call
        /// (ActivityExit, then OnDestroy) returns early.
        /// </summary>
        protected void DestroyActivityUI()
        {
            if (activityUI == null)
                return;
            activityUI.rect.SetParent(null);
            MonoBehaviour.DestroyImmediate(activityUI.gameObject);
        }

        public virtual void ActivityExit()
        {
            // Adds this session's time to the service total first, so later ACC_TIME reports
            // include it.
            this.activityManager.activityService.accumulatedSessionTime += sessionTime;
            var data = new ActivityBehaviourEndEventData();
            data.aName = this.activityManager.activityName;
            data.time = sessionTime;
            // Active time is session time minus passive time, clamped at 0. Example: 120 session
            // and 30 passive give 90 active.
            data.activeTime = data.time - playerPassiveTimeAccumulator;
            if (data.activeTime < 0)
                data.activeTime = 0.0;
            data.passiveTime = playerPassiveTimeAccumulator;
            data.gains = activityBehaviourTotalGains;
            data.passiveGains = activityBehaviourPassiveGains;
            data.activeGains = activityBehaviourActiveGains;

            string json = JsonConvert.SerializeObject(data);
            // Both the event object and its JSON text are queued.
            this.game.analytics.QueueEvent(EVENT_CATEGORY.General, EVENT_TYPE.ActivityDone, data, json);
            DestroyActivityUI();
        }

        /// <summary>
        /// Registers the animation so PlayUpdate can prune it once done and OnDestroy can stop it
        /// early. The screen also flashes white.
        /// </summary>
        public virtual void PopBigText(GameObject go, double reward)
        {
            var anim = new BigHitTextAnim();
            StartCoroutine(anim.coroutine = this.BigHitTextAnimCoroutine(go, reward, anim));
            bighittextAnimations.Add(anim);
            this.game.uiManager.FlashWhite();
        }

        /// <summary>
        /// Shows the reward 20 px left of the object's screen point. It fades in over 0.2 s of
        /// unscaled time, holds for 1 s, fades out over 0.2 s, then destroys the text and marks the
        /// animation done.
        /// </summary>
        private IEnumerator BigHitTextAnimCoroutine(GameObject worldObject, double reward, BigHitTextAnim anim)
        {
            //Define all the components
            GameObject bigHitText = Instantiate(this.activityManager.sharedProperties.bigHitText);
            RectTransform textRect = bigHitText.transform.GetComponent<RectTransform>();
            anim.gameObject = bigHitText;

            textRect.SetParent(this.commonActivityUIRect.transform, false);
            
            CanvasGroup group = bigHitText.GetComponent<CanvasGroup>();
            Text t = bigHitText.GetComponentInChildren<Text>();

            Vector3 worldPos = worldObject.transform.position;
            Vector3 screenPoint = RectTransformUtility.WorldToScreenPoint(this.game.cameraControl.cam, worldPos) + Vector2.left * 20.0f;
            textRect.SetAnchorsPosition(screenPoint, AnchorsCoordinateSystem.ScreenSpacePixels, false);

            group.alpha = 0;
            t.text = "+" + NumberFormat.formatBigNumber(reward, 2, 3) + "!";
            
            //fade in
            float startTime = Time.unscaledTime;
            float endTime = 0.2f;
            while (Time.unscaledTime - startTime <= endTime)
            {
                // Alpha follows elapsed time over 0.2 s; 0.1 s in gives 0.5.
                float time = (Time.unscaledTime - startTime) / endTime;
                group.alpha = time;
                yield return null;
            }

            // Sets alpha exactly to 1, since the loop can end just short of it.
            group.alpha = 1;
            // This hold uses scaled time, unlike the two fades.
            yield return new WaitForSeconds(1.0f);

            //fade out
            startTime = Time.unscaledTime;
            while (Time.unscaledTime - startTime <= endTime)
            {
                float time = 1 - (Time.unscaledTime - startTime) / endTime;
                group.alpha = time;
                yield return null;
            }
            group.alpha = 0;
            Destroy(anim.gameObject);
            anim.gameObject = null;
            // Setting done lets the next PlayUpdate remove this animation from the list.
            anim.done = true;
        }

        /// <summary>
        /// Unsubscribes from the seconds timer, stops every big-text coroutine and destroys its
        /// text at once. It then unhooks all events, resets the activity multiplier, and destroys
        /// the common UI, the sub object and the activity UI.
        /// </summary>
        public virtual void OnDestroy()
        {
            this.game.scheduleService.secondsTimer.OnInterval -= OnSecond;
            
            foreach (var item in bighittextAnimations)
            {
                StopCoroutine(item.coroutine);
                if (item.gameObject)
                {
                    DestroyImmediate(item.gameObject);
                }
            }
            
            foreach (var item in bighittextAnimationsGc)
            {
                StopCoroutine(item.coroutine);
                if (item.gameObject)
                {
                    DestroyImmediate(item.gameObject);
                }
            }
            
            bighittextAnimations.Clear();
            bighittextAnimationsGc.Clear();
            
            EasyTouch.On_TouchDown -= EasyTouch_On_TouchDown;
            EasyTouch.On_TouchUp -= EasyTouch_On_TouchUp;
            this.activityManager.OnCoinGain -= OnCoinGain;
            this.activityManager.activityService.OnMultiplierChange -= OnMultiplierChange;
            this.activityManager.activityService.OnMultiplierChange -= OnGainChange;
            BaseActivityService.OnGlobalGPCMultiplierChange -= OnGainChange;
            BaseActivityService.OnGlobalGPCMultiplierChange -= OnGlobalGPCMultiplierChange;
            // Resets the shared service's multiplier so it does not carry over after this
            // behaviour is gone.
            activityManager.activityService.ResetActivityMultiplier();
            if (this.menuHandler != null)
            {
                menuHandler.onVisibleChanged -= OnMenuVisibleChanged;
            }
            if (this.commonActivityUI != null)
            {
                // Listeners are removed before the common UI is destroyed, because Destroy only
                // takes effect at the end of the frame.
                this.commonActivityUI.upgradeButton.onClick.RemoveAllListeners();
                this.commonActivityUI.backButton.onClick.RemoveAllListeners();

                Destroy(this.commonActivityUI.gameObject);
            }
            if (this.subObject != null)
            {
                Destroy(this.subObject);
            }
            DestroyActivityUI();
        }
    }
    
    /// <summary>
    /// End-of-session record that ActivityExit fills and queues to analytics as an object and as
    /// JSON. Time fields use the same units as the seconds-timer deltas.
    /// </summary>
    [System.Serializable]
    public class ActivityBehaviourEndEventData
    {
        public ActivityName aName;
        public double time;
        public double activeTime;
        public double passiveTime;
        public double gains;
        public double passiveGains;
        public double activeGains;
        
        /// <summary>
        /// Appends every field to the default type name for logging.
        /// </summary>
        public override string ToString()
        {
            string res = base.ToString();
            res += " { aName : " + aName
                 + ", time : " + time
                 + ", activeTime : " + activeTime
                 + ", passiveTime : " + passiveTime;
            res += ", activeGains : " + activeGains + ", passiveGains : " + passiveGains
                 + ", gains : " + gains + " }";
            return res;
        }
    }
}
