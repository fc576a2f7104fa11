using System.Collections.Generic;
using UnityEngine;
using HedgehogTeam.EasyTouch;

namespace Drarelin
{
	/// <summary>
	/// The smoothie activity, a cycle of the machine's states: the intro (IDLE), the production
	/// time in which each tap pumps one fruit into the machine (PUMP), the fruits thrown up out of
	/// the view (EXPLOSION), their fall in the lanes, spread over the fall time, where a tap catches
	/// them (CATCH), and the smoothie that pays the cycle by the LD's gain (RESET). Each caught fruit
	/// fills the gauge by the multiplier; a sequence of seqMin to seqMax fruits caught in a row
	/// raises the multiplier, a missed fruit sets it back to 1.
	/// </summary>
	public class SmoothieBehaviour : ActivityBehaviour
	{
		public List<float> fruitLanes = new List<float>();
		[HideInInspector] public SmoothieLD smoothieLD;
		[HideInInspector] public SmoothieUI smoothieUI;
		[HideInInspector] public SmoothieService smoothieService;
		[HideInInspector] public SmoothieMachineState machineState;
		/// <summary>Upward speed of a thrown fruit: it passes world y 100 before gravity turns it.</summary>
		const float throwSpeed = 80f;

		private float elapsed, duration;
		private int made, falling, caught, sequence, sequenceLength;
		private float jauge;
		private Queue<SmoothieFruitBehaviour> thrownFruits = new Queue<SmoothieFruitBehaviour>();

		public override void Init(ActivityManager mngr)
		{
			createSubObjectOnInit = true;
			subObjectDistanceToCamera = 5;
			base.Init(mngr);
			smoothieLD = mngr.activityLDParams as SmoothieLD;
			smoothieService = (SmoothieService)mngr.activityService;
			LoadActivityUI("SmoothieUI");
			smoothieUI = (SmoothieUI)activityUI;

			// three lanes, in the middle of each third of the view
			for (int i = 0; i < 3; i++)
			{
				fruitLanes.Add(cameraWidthRange * (2 * i + 1) / 6f);
			}
			sequenceLength = Random.Range(smoothieLD.seqMin, smoothieLD.seqMax + 1);
			drarelin.MoveToActivity(activityManager, true);
			SetState(SmoothieMachineState.IDLE);
			smoothieService.ResetActivityMultiplier();
		}

		public override void Start()
		{
			commonActivityUI.barUI.gamePicto.sprite = commonActivityUI.activityPicto[7];
		}

		protected override void OnSecond(double delta)
		{
			base.OnSecond(delta);
			if (playerIsActive)
			{
				smoothieService.onAcitivityTime++;
			}
		}

		void SetState(SmoothieMachineState state)
		{
			machineState = state;
			elapsed = 0;
			float activeTime = smoothieService.onAcitivityTime;
			switch (state)
			{
				case SmoothieMachineState.IDLE:
					duration = smoothieLD.fruitProductionMessageTime;
					made = caught = 0;
					smoothieService.maxActivityMultiplier = (int)Mathf.Lerp(smoothieLD.maxMultiplier, smoothieLD.maxMultiplierHard, activeTime / smoothieLD.difficultyTimerMaxValue);
					jauge = 0;
					smoothieUI.SetProgress(0);
					smoothieUI.priceText.text = string.Empty;
					break;
				case SmoothieMachineState.PUMP:
					duration = smoothieLD.GetProductionTime(activeTime);
					game.audioManager.PlaySound(SoundName.MACHINE_OUVERTURECOUVERCLE, SoundPlayType.UNDEFINED);
					break;
				case SmoothieMachineState.EXPLOSION:
					duration = 0;
					game.audioManager.PlaySound(SoundName.MACHINE_FERMETURECOUVERCLE, SoundPlayType.UNDEFINED);
					game.audioManager.PlaySound(SoundName.MACHINE_EXPULSEFRUIT, SoundPlayType.UNDEFINED);
					for (int i = 0; i < made; i++)
					{
						ThrowFruit();
					}
					break;
				case SmoothieMachineState.CATCH:
					duration = smoothieLD.GetFruitFallTime(activeTime);
					break;
				case SmoothieMachineState.RESET:
					duration = smoothieLD.scoreMessageTime;
					if (caught > 0)
					{
						double gain = smoothieLD.GetGainParCycle(caught, smoothieService.ActivityMultiplier, activeTime);
						smoothieService.ManualIncrement(gain);
						smoothieUI.priceText.text = "+" + NumberFormat.formatBigNumber(gain, 2, 3);
						game.audioManager.PlaySound(SoundName.CHAT_BOITSMOOTHIE, SoundPlayType.UNDEFINED);
					}
					break;
			}
			commonActivityUI.barUI.gameTimer.maxValue = duration;
		}

		public override void PlayUpdate()
		{
			base.PlayUpdate();
			commonActivityUI.coinRateText.text = NumberFormat.formatBigNumber(coinPerSecond, 2, 3);
			if (game.freezGame)
			{
				return;
			}

			elapsed += Time.deltaTime;
			commonActivityUI.barUI.gameTimer.value = duration - elapsed;
			switch (machineState)
			{
				case SmoothieMachineState.IDLE:
					if (elapsed >= duration) { SetState(SmoothieMachineState.PUMP); }
					break;
				case SmoothieMachineState.PUMP:
					if (elapsed >= duration) { SetState(SmoothieMachineState.EXPLOSION); }
					break;
				case SmoothieMachineState.EXPLOSION:
					if (thrownFruits.Count == made) { SetState(SmoothieMachineState.CATCH); }
					break;
				case SmoothieMachineState.CATCH:
					// The thrown fruits drop one after another, evenly over the fall time.
					if (thrownFruits.Count > 0 && elapsed >= (made - thrownFruits.Count) * duration / made)
					{
						SmoothieFruitBehaviour fruit = thrownFruits.Dequeue();
						fruit.gameObject.SetActive(true);
						fruit.state.SwitchState<FruitFallingState>(fruit);
						falling++;
					}
					else if (thrownFruits.Count == 0 && falling == 0)
					{
						SetState(SmoothieMachineState.RESET);
					}
					break;
				case SmoothieMachineState.RESET:
					if (elapsed >= duration) { SetState(SmoothieMachineState.IDLE); }
					break;
			}
		}

		/// <summary>
		/// A fruit of a random kind (the prefab activity/Smoothie/ named after it) thrown up from the machine.
		/// </summary>
		void ThrowFruit()
		{
			SmoothieFruitName kind = (SmoothieFruitName)Random.Range(0, System.Enum.GetValues(typeof(SmoothieFruitName)).Length);
			GameObject go = Instantiate(Resources.Load<GameObject>("activity/Smoothie/" + kind));
			go.transform.SetParent(subObject.transform, false);
			go.transform.position = activityManager.activityObject.transform.position;
			SmoothieFruitBehaviour fruit = go.AddComponent<SmoothieFruitBehaviour>();
			fruit.behaviour = this;
			fruit.cameraFrontContainer = subObject;
			fruit.velocity = Vector3.up * throwSpeed;
			fruit.angularVelocity = Random.Range(-180f, 180f);
			fruit.OnDeath += OnFruitDeath;
			fruit.state.SwitchState<FruitRisingState>(fruit);
		}

		/// <summary>
		/// A thrown fruit out of the view waits, hidden, for its turn to fall; a falling one below the
		/// view is missed.
		/// </summary>
		void OnFruitDeath(SmoothieFruitBehaviour fruit)
		{
			bool thrown = fruit.state.GetCurrentState<FruitExitState>() != null;
			fruit.state.SwitchState<FruitIdleState>(fruit);
			if (thrown)
			{
				fruit.gameObject.SetActive(false);
				thrownFruits.Enqueue(fruit);
				return;
			}

			game.audioManager.PlaySound(SoundName.FRUIT_MAUVAIS, SoundPlayType.UNDEFINED);
			sequence = 0;
			if (smoothieService.ActivityMultiplier > 1)
			{
				smoothieService.ResetActivityMultiplier();
				MultiplierChange(0.8f);
			}
			falling--;
			Destroy(fruit.gameObject);
		}

		void CatchFruit(SmoothieFruitBehaviour fruit)
		{
			fruit.state.SwitchState<FruitIdleState>(fruit);
			game.audioManager.PlaySound(SoundName.FRUIT_EXPLOSION1 + Random.Range(0, 4), SoundPlayType.UNDEFINED);
			caught++;
			jauge = Mathf.Min(jauge + (float)smoothieService.ActivityMultiplier, smoothieLD.maxJaugeValue);
			smoothieUI.SetProgress(jauge / smoothieLD.maxJaugeValue);
			if (++sequence >= sequenceLength)
			{
				sequence = 0;
				sequenceLength = Random.Range(smoothieLD.seqMin, smoothieLD.seqMax + 1);
				smoothieService.ActivityMultiplier++;
				MultiplierChange(1.5f);
			}
			falling--;
			Destroy(fruit.gameObject);
		}

		public override void OnMultiplierChange()
		{
			base.OnMultiplierChange();
			commonActivityUI.barUI.currentGameMult.text = "" + smoothieService.ActivityMultiplier;
		}

		protected override void OnTouchDown(Gesture gesture)
		{
			base.OnTouchDown(gesture);
			if (machineState == SmoothieMachineState.PUMP)
			{
				made++;
				game.audioManager.PlaySound(SoundName.CHAT_POMPE, SoundPlayType.UNDEFINED);
				game.audioManager.PlaySound(SoundName.MACHINE_POMPE, SoundPlayType.UNDEFINED);
			}
			else if (machineState == SmoothieMachineState.CATCH)
			{
				// the island's hit boxes in front of the view don't stop a tap on a fruit
				GameObject hit = GetObjectUnderGesture(gesture, ~game.cameraControl.activityHitBoxesMask);
				SmoothieFruitBehaviour fruit = hit != null ? hit.GetComponent<SmoothieFruitBehaviour>() : null;
				if (fruit != null && fruit.state.GetCurrentState<FruitFallingState>() != null)
				{
					CatchFruit(fruit);
				}
			}
		}

		public override void OnDestroy()
		{
			drarelin.Reset();
			base.OnDestroy();
		}
	}
}
