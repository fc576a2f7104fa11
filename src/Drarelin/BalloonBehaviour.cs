/*
 * Runs a hot-air-balloon side-scrolling activity. Init seats the character in the basket and
 * starts a coroutine that lifts and tilts the balloon for two seconds. StartSideScroller then
 * loads the UI, moves the camera, builds a sub-object plane in front of the camera, and parents
 * the balloon to it alongside cloud and coin-pattern scrollers. FixedUpdate integrates vertical
 * velocity from touch pushes and gravity, while PlayUpdate clamps the balloon inside the visible
 * band, ages out coin timestamps and raises difficulty once per second of play with input. Trigger
 * contacts collect coins and letters, pattern callbacks move the activity multiplier up or down,
 * and OnDestroy undoes the parenting, camera and rotation changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using HedgehogTeam.EasyTouch;
using UnityEngine.UI;

namespace Drarelin
{
    public class BalloonBehaviour : ActivityBehaviour
    {
        /// <summary>
        /// Tint chosen on each multiplier change: upCombo after a perfect pattern, downCombo
        /// otherwise; lastChangeColor records when it changed.
        /// </summary>
        protected Color currentColor = Color.white;
        protected BalloonService balloonService;
        protected BalloonLD balloonLD;
        public Transform subObjectTransform;
        /// <summary>
        /// Copied into subObjectDistanceToCamera in Init, so it sets how far in front of the camera
        /// the play plane sits.
        /// </summary>
        protected float balloonDistanceToCamera = 25;

        /// <summary>
        /// Displacement per fixed step in the sub-object's local space, added straight to
        /// localPosition without deltaTime; zeroed whenever the balloon hits the top or bottom
        /// limit.
        /// </summary>
        protected Vector3 velocity = Vector3.up * 2.2f;
        /// <summary>
        /// Overwritten in Init with Vector3.down * balloonLD.gravity.
        /// </summary>
        protected Vector3 gravity = Vector3.up * -1.2f;
        private float lastChangeColor;

        public MontgolfiereGameObject montgolfiereGO;
        public CameraPOV backupCameraPOV;
        protected Transform oldBalloonParent;
        public ScrollingClouds scrollingClouds;
        protected float balloonHeight;
        protected Transform drarelinOldParent;

        /// <summary>
        /// Rest orientation inside the sub-object; FixedUpdate multiplies a small sway onto it.
        /// </summary>
        protected Quaternion baseMontgolfiereRotation;

        /// <summary>
        /// Advances 2.2 radians per second of fixed time; cos(phase) * 5 rocks the balloon by up to
        /// five degrees either way.
        /// </summary>
        protected float phase;

        protected Vector3 centerBalloonPos;


        /// <summary>
        /// Fixed-time stamps of coin pickups; entries older than three seconds are dropped in
        /// PlayUpdate, so Count / 3 is a recent coins-per-second figure.
        /// </summary>
        protected List<float> coinCollectedList = new List<float>();


        /// <summary>
        /// Set on every fixed step with a push and cleared by the once-per-second difficulty step,
        /// so activity time only grows during seconds with input.
        /// </summary>
        protected bool hasDownTouch;

        /// <summary>
        /// False until StartSideScroller ends; blocks PlayUpdate work and touch capture during the
        /// launch animation.
        /// </summary>
        protected bool doUpdate;

        protected CoinPatternScroller coinPatterns;

        /// <summary>
        /// Parallel to letterNames and comboAccumulator: slot i pairs a letter enum, a
        /// collider-name prefix and a taken flag. Both T slots use the prefix "Lettre_T", so the
        /// first T fills T1 and the second fills T2.
        /// </summary>
        protected KongLetters[] letterEnums = new KongLetters[] {
        KongLetters.S,KongLetters.M,KongLetters.O,KongLetters.K,
        KongLetters.I,KongLetters.T1,KongLetters.T2,KongLetters.E,KongLetters.N};
        protected string[] letterNames = new string[] {
        "Lettre_S","Lettre_M","Lettre_O","Lettre_K",
        "Lettre_I","Lettre_T","Lettre_T","Lettre_E","Lettre_N"};
        protected bool[] comboAccumulator = new bool[9];
        private BalloonUI balloonUI;

        public override void OnGainChange()
        {

        }
        
        /// <summary>
        /// Both fields are assigned before base.Init; the sub-object is built later, by
        /// StartSideScroller, once the launch ends.
        /// </summary>
        public override void Init(ActivityManager mngr)
        {
            subObjectDistanceToCamera = balloonDistanceToCamera;
            createSubObjectOnInit = false;

            base.Init(mngr);

            montgolfiereGO = (MontgolfiereGameObject)activityManager.activityObject;
            balloonService = GameController.instance.services.GetService<BalloonService>(ServiceNames.Montgolfiere, true);
            balloonService.ResetActivityMultiplier();

            balloonLD = activityManager.activityLDParams as BalloonLD;


            LevelCoinPatterns lcmp = balloonLD.GetPatternsForLevel((int)balloonService.onAcitivityTime);
            balloonService.maxActivityMultiplier = balloonLD.maxMultiplier;
            gravity = Vector3.down * balloonLD.gravity;

            montgolfiereGO.animate = true;

            // Kept so OnDestroy can put the character back; here it is placed at the basket
            // origin, turned 90 degrees around X.
            drarelinOldParent = drarelin.drarelinGO.transform.parent;
            drarelin.drarelinGO.transform.SetParent(montgolfiereGO.basketBase.transform, false);
            drarelin.drarelinGO.transform.localPosition = Vector3.zero;
            drarelin.drarelinGO.transform.localRotation = Quaternion.AngleAxis(90, Vector3.right);

            // The launch runs as a coroutine, so Init returns before side-scrolling begins.
            StartCoroutine(LaunchBalloon());
        }

        public override void Start()
        {
            // Hidden during the launch; StartSideScroller turns the bar back on.
            commonActivityUI.barUI.jauge.gameObject.SetActive(false);
            commonActivityUI.barUI.gameObject.SetActive(false);

            balloonService.ActivityMultiplier = 1;
        }

        protected override void OnUpgrade()
        {
            base.OnUpgrade();
            LevelCoinPatterns lcmp = balloonLD.GetPatternsForLevel((int)balloonService.onAcitivityTime);

            // Example: maxMultiplier 10, maxMultiplierHard 20, activity time 30,
            // difficultyTimerMaxValue 60 gives 15. Mathf.Lerp clamps t, so past the timer maximum
            // it stays at maxMultiplierHard. Here the value keeps its fraction, unlike the int
            // cast in PlayUpdate.
            balloonService.maxActivityMultiplier = Mathf.Lerp(balloonLD.maxMultiplier, balloonLD.maxMultiplierHard, balloonService.onAcitivityTime / balloonLD.difficultyTimerMaxValue);
        }

        /// <summary>
        /// Timed with realtimeSinceStartup, so Time.timeScale does not slow it; over two seconds
        /// the balloon rises 40 units and rolls 45 degrees around forward with cubic easing.
        /// </summary>
        IEnumerator LaunchBalloon()
        {
            float startTime = Time.realtimeSinceStartup;
            float duration = 2;
            Vector3 startPosition = montgolfiereGO.transform.position;
            Quaternion startRotation = montgolfiereGO.transform.rotation;
            Vector3 endPosition = montgolfiereGO.transform.position + Vector3.up * 40;
            Quaternion endRotation = montgolfiereGO.transform.rotation * Quaternion.AngleAxis(45, Vector3.forward);
            GameController.instance.audioManager.PlaySound(SoundName.MONGOLFIERE_NAGEOIRE_RAPIDE, SoundPlayType.UNDEFINED);
            while (Time.realtimeSinceStartup - startTime < duration)
            {
                float t = (Time.realtimeSinceStartup - startTime) / duration;
                float easedT = (float)Easing.CubicEaseInOut(t, 0, 1, 1);
                montgolfiereGO.transform.position = Vector3.Lerp(startPosition, endPosition, easedT);
                montgolfiereGO.transform.rotation = Quaternion.Slerp(startRotation, endRotation, easedT);
                yield return null;
            }
            // The last frame ends with t below 1, so the end pose is set exactly here.
            montgolfiereGO.transform.position = endPosition;
            montgolfiereGO.transform.rotation = endRotation;

            StartSideScroller();
        }

        protected void StartSideScroller()
        {
            // Order matters: the UI must exist before the letters are hidden, and SetupSubObject
            // must run before the balloon and components attach to subObject and before
            // cameraHeightRange is read by RestrictLocalBalloonPos.
            LoadActivityUI("BalloonUI");
            balloonUI = activityUI as BalloonUI;
            foreach (BalloonUILetters letter in balloonUI.letters)
            {
                letter.group.alpha = 0;
            }
            // JumpTo returns the previous view, which OnDestroy restores.
            backupCameraPOV = game.cameraControl.JumpTo(activityManager.customMapView.cameraPOV);
            this.SetupSubObject();
            // Scaled bounds height, used so the top of the balloon stays inside the band.
            balloonHeight = (montgolfiereGO.localBounds.size.y * montgolfiereGO.transform.localScale.y);

            // OnDestroy sets baseDirection back to true.
            EFFECT_ROTATE.instance.baseDirection = false;
            EFFECT_ROTATE.instance.tempSpeed = 0.002f;

            oldBalloonParent = montgolfiereGO.transform.parent;
            montgolfiereGO.transform.SetParent(subObject.transform);
            baseMontgolfiereRotation = Quaternion.AngleAxis(90, Vector3.forward) * Quaternion.AngleAxis(90, Vector3.up);
            montgolfiereGO.transform.localRotation = baseMontgolfiereRotation;
            montgolfiereGO.transform.localPosition = Vector3.zero;
            centerBalloonPos = Vector3.zero;

            scrollingClouds = subObject.AddComponent<ScrollingClouds>();
            scrollingClouds.maxSpeed = balloonLD.baseSpeed;


            
            coinPatterns = subObject.AddComponent<CoinPatternScroller>();
            coinPatterns.speed = balloonLD.baseSpeed;
            coinPatterns.OnPatternPassedAndCollected = OnPatternPassedAndCollected;

            // Unsubscribed in OnDestroy.
            montgolfiereGO.OnTriggerEntered += OnTrigger;
            coinPatterns.Init();
            scrollingClouds.Init();

            doUpdate = true;

            commonActivityUI.barUI.gameObject.SetActive(true);

            commonActivityUI.barUI.currentGameMultContainer.gameObject.SetActive(true);
        }

        /// <summary>
        /// Ignored while a forced pattern is queued after a completed word. A pattern is perfect
        /// when no coins remain in it: the multiplier goes up by one, otherwise down by three, e.g.
        /// 5 becomes 6 or 2.
        /// </summary>
        public void OnPatternPassedAndCollected(CoinPatternObject cpo)
        {
            if (coinPatterns.forceCoinPatternsQueue.Count > 0)
            {
                return;
            }

            balloonUI.passedAllFullPatterns = true;

            double oldMultiplier = balloonService.ActivityMultiplier;
            bool isPerfect = cpo.coins.Count == 0;
            lastChangeColor = Time.fixedTime;
            if (isPerfect)
            {
                balloonService.ActivityMultiplier++;
                MultiplierChange(1.5f);
                currentColor = commonActivityUI.barUI.upCombo;
                // Share of the hard maximum reached, e.g. 6 / 20 = 0.3, passed to the success
                // text.
                float diffValue = (float)balloonService.ActivityMultiplier / balloonLD.maxMultiplierHard;

                Debug.Log(cpo.coins.Count + " " + cpo.totalCoins + " " + diffValue);
                balloonUI.ShowSuccessText(diffValue);
            }
            else
            {
                balloonService.ActivityMultiplier -= 3;
                MultiplierChange(0.8f);
                currentColor = commonActivityUI.barUI.downCombo;
            }
        }

        protected void ClearComboAcc()
        {
            for (int i = 0; i < comboAccumulator.Length; i++)
            {
                comboAccumulator[i] = false;
            }
        }

        /// <summary>
        /// Returns the first unfilled slot whose prefix starts the name, or -1 when every matching
        /// slot is already taken, e.g. a third T.
        /// </summary>
        protected int FindNextComboAccumulatorIndex(string name)
        {
            int toRet = -1;
            for (int i = 0; i < comboAccumulator.Length; i++)
            {
                string baseName = letterNames[i];
                if (name.StartsWith(baseName) && comboAccumulator[i] == false)
                {
                    toRet = i;
                    break;
                }
            }
            return toRet;
        }

        /// <summary>
        /// True only when all nine slots are filled.
        /// </summary>
        protected bool isComboDone()
        {
            for (int i = 0; i < comboAccumulator.Length; i++)
            {
                if (comboAccumulator[i] == false)
                {
                    return false;
                }
            }
            return true;
        }

        protected string getComboString()
        {
            string toRet = "Combo : ";
            for (int i = 0; i < comboAccumulator.Length; i++)
            {
                toRet += comboAccumulator[i] + " ";
            }
            return toRet;
        }

        /// <summary>
        /// Dispatches on the collider name prefix: "PIECE" for coins, "Lettre" for letters;
        /// anything else is ignored.
        /// </summary>
        protected void OnTrigger(Collider collider)
        {
            

            string objName = collider.name;

            if (objName.StartsWith("PIECE"))
            {
                balloonService.ManualIncrement();
                // Spawns a visual coin at the pickup point, thrown left and up relative to the
                // play plane.
                coinSpawner3D.SpawnCoin(collider.gameObject.transform.position, subObject.transform.right * -30 + subObject.transform.up * 20, Vector3.one * 5);
				coinPatterns.DisposeCoin(collider.gameObject, true);
                coinCollectedList.Add(Time.fixedTime);
            }
            else if (objName.StartsWith("Lettre"))
            {
                // Letters only count while no forced pattern is queued, but the letter object is
                // destroyed either way.
                if (coinPatterns.forceCoinPatternsQueue.Count == 0)
                {
                    int index = FindNextComboAccumulatorIndex(objName);
                    // Substring(0, 8) needs at least eight characters and yields the "Lettre_X"
                    // part of the name.
                    coinPatterns.FoundLettre(objName.Substring(0, 8));
                    if (index > -1)
                    {
                        comboAccumulator[index] = true;
                        KongLetters letter = letterEnums[index];
                        if (isComboDone())
                        {
                            game.audioManager.PlaySound(SoundName.LETTRE_COMPLET, SoundPlayType.UNDEFINED);
                            balloonUI.Complete(letter);

                            // Queues balloonLD.fullPattern; while it stays queued, letter pickups
                            // and pattern callbacks are skipped.
                            coinPatterns.ForceQueuePatternData(
                                balloonLD.fullPattern,
                                2
                            );
                            balloonService.totalKongCollected++;
                            TriggerSuccess(GameSuccessType.NB_KONG_COLLECTED, balloonService.totalKongCollected);
                            // Clears every slot so the next word starts empty.
                            ClearComboAcc();
                        }
                        else
                        {
                            game.audioManager.PlaySound(SoundName.LETTRE_RECUP, SoundPlayType.UNDEFINED);
                            balloonUI.ShowLetter(letter);
                        }
                    }
                }

                GameObject.Destroy(collider.gameObject);
            }
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();

            if (game.freezGame)
                return;

            // While held, the push adds pushVelocity per second, e.g. 3 × 0.02 = 0.06 per step at
            // a 0.02 fixed step, against gravity applied on every step.
            if (touchDown)
            {
                if (!GameController.instance.audioManager.isPlaying(SoundName.MONGOLFIERE_NAGEOIRE_LENT))
                {
                    GameController.instance.audioManager.PlaySound(SoundName.MONGOLFIERE_NAGEOIRE_LENT, SoundPlayType.UNDEFINED);
                }     
                velocity += Vector3.up * balloonLD.pushVelocity * Time.fixedDeltaTime;
                hasDownTouch = true;
            }

            velocity += gravity * Time.fixedDeltaTime;
            montgolfiereGO.transform.localPosition += velocity;
            montgolfiereGO.transform.localRotation = baseMontgolfiereRotation * Quaternion.AngleAxis(Mathf.Cos(phase) * 5, Vector3.right);
            phase += Time.fixedDeltaTime * 2.2f;

        }

        public override void PlayUpdate()
        {
            base.PlayUpdate();

            if (game.freezGame)
                return;

			if (doUpdate == false)
				return;

			// Stamps are appended in time order, so only the front is tested; each removal steps i
			// back so the new front is checked too.
			for (int i = 0; i < coinCollectedList.Count; ++i)
			{
				if (coinCollectedList[0] + 3 < Time.fixedTime)
				{
					coinCollectedList.Remove(coinCollectedList[0]);
					i--;
				}
			}

			// Holds roughly once per second, when fixedTime's fractional part falls within one
			// frame's delta.
			if (Time.fixedTime % 1 <= Time.deltaTime)
			{
                if (hasDownTouch)
                {
                    balloonService.onAcitivityTime += 1;
                    LevelCoinPatterns lcmp1 = balloonLD.GetPatternsForLevel((int)balloonService.onAcitivityTime);
                    balloonService.maxActivityMultiplier = (int)Mathf.Lerp(balloonLD.maxMultiplier, balloonLD.maxMultiplierHard, balloonService.onAcitivityTime / balloonLD.difficultyTimerMaxValue);
                    hasDownTouch = false;
                }
			}
			commonActivityUI.barUI.currentGameMult.text = "" + balloonService.ActivityMultiplier;

            RestrictLocalBalloonPos();

            // Passive rate plus recent manual gain, e.g. 6 coins in the last three seconds at
            // manualGain 10 adds 20.
            commonActivityUI.coinRateText.text = NumberFormat.formatBigNumber(
                coinPerSecond + coinCollectedList.Count / 3f * balloonService.manualGain, 2, 3);
        }

        /// <summary>
        /// Limits the balloon to 82% of the frustum height, centred on the sub-object; e.g. a
        /// height range of 20 keeps y between -8 and 8 - balloonHeight. The bottom test uses the
        /// pivot and the top test adds balloonHeight. Hitting either limit stops all motion.
        /// </summary>
        private void RestrictLocalBalloonPos()
        {
            Vector3 pos = montgolfiereGO.transform.localPosition;
            float finalRange = cameraHeightRange * 0.82f;
            if (pos.y < -(finalRange * 0.5f))
            {
                pos.y = -(finalRange * 0.5f);
                velocity = Vector3.zero;
            }
            if (pos.y + balloonHeight > (finalRange * 0.5f))
            {
                pos.y = (finalRange * 0.5f) - balloonHeight;
                velocity = Vector3.zero;
            }
            montgolfiereGO.transform.localPosition = pos;
        }

        /// <summary>
        /// One finger controls the push: the first finger down claims touchId, and only that finger
        /// lifting releases it.
        /// </summary>
        protected bool touchDown;

        protected int touchId = -1;

        protected override void OnTouchDown(Gesture gesture)
        {
            base.OnTouchDown(gesture);

            if (doUpdate == false)
                return;

            if (touchDown == false)
            {
                touchDown = true;
                touchId = gesture.fingerIndex;
            }
        }

        protected override void OnTouchUp(Gesture gesture)
        {
            base.OnTouchUp(gesture);

            if (doUpdate == false)
                return;

            if (touchDown == true && touchId == gesture.fingerIndex)
            {
                touchDown = false;
            }
        }

        public override void ActivityExit()
        {
			base.ActivityExit();

			// Null when the player leaves before the balloon has risen (StartSideScroller).
			if (coinPatterns != null) coinPatterns.Dispose();
		}

        /// <summary>
        /// Refuses to build a second sub-object; the NaN default keeps the current distance.
        /// Frustum width and height are measured at that distance for clamping.
        /// </summary>
        protected override void SetupSubObject(float subObjDistanceToCamera = float.NaN)
        {
            if (subObject != null)
            {
                Debug.LogError("[ActivityBehaviour] sub object already exists.");
                return;
            }

            if (!float.IsNaN(subObjDistanceToCamera))
            {
                subObjectDistanceToCamera = subObjDistanceToCamera;
            }

            subObject = new GameObject();
            subObject.name = name + " (SubObject)";
            CameraUtils.MoveTransformTo2DPlane(
                subObject.transform,
                game.cameraControl.cam,
                subObjectDistanceToCamera,
                true,
                64.08f, -1.94f, -10.23f, 101.61f);

            cameraHeightRange = CameraUtils.getFrustumHeight(game.cameraControl.cam, subObjectDistanceToCamera);
            cameraWidthRange = CameraUtils.getFrustumWidth(game.cameraControl.cam, subObjectDistanceToCamera);
        }

        /// <summary>
        /// Each restore is guarded because the activity may end before the launch finishes, when
        /// the parents, camera backup or clouds were never set.
        /// </summary>
        public override void OnDestroy()
        {
            if (drarelin != null && drarelin.drarelinGO != null && drarelinOldParent != null)
            {
                drarelin.drarelinGO.transform.SetParent(drarelinOldParent);
                drarelin.Reset();
            }

            EFFECT_ROTATE.instance.baseDirection = true;
            if (montgolfiereGO != null)
            {
                montgolfiereGO.OnTriggerEntered -= OnTrigger;
                if (oldBalloonParent != null)
                {
                    montgolfiereGO.transform.SetParent(oldBalloonParent);
                }

                montgolfiereGO.ResetPosition();
                montgolfiereGO.animate = false;
                montgolfiereGO = null;
            }

            if (scrollingClouds != null)
            {
                GameObject.Destroy(scrollingClouds);
                scrollingClouds = null;
            }

            if (backupCameraPOV != null)
            {
                game.cameraControl.JumpTo(backupCameraPOV);
            }

            if(montgolfiereGO != null)
            {
                montgolfiereGO.animate = false;
            }

            base.OnDestroy();
        }
    }
}
