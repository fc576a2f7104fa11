using System.Collections.Generic;
using System.Linq;
using HedgehogTeam.EasyTouch;
using UnityEngine;

namespace Drarelin
{
	/// <summary>
	/// The mole: enemies and allies come up in the holes for a while. A tapped enemy pays the
	/// LD's enemy reward (getPPC) and an ally that goes back down untapped pays its save reward;
	/// every successNumForOneCombo of these raises the combo, up to comboMax. A tapped ally breaks
	/// the combo; an enemy left alone is missed.
	/// </summary>
	public class TaupeBehaviour : ActivityBehaviour
	{
		protected TaupeService taupeService;
		protected TaupeLD taupeLD;
		protected Transform holes;
		protected GameObject allyPrefab;
		protected GameObject enemyPrefab;

		/// <summary>
		/// The moles that are up, with the time they go back down. Allies are named "Ally".
		/// </summary>
		protected Dictionary<GameObject, float> moles = new Dictionary<GameObject, float>();
		protected float nextAllyTime;
		protected float nextEnemyTime;
		protected int successCount;
		protected bool hasPlayed;

		public override void Init(ActivityManager mngr)
		{
			// The holes sit on a plane facing the camera, at the mole's spot on the island.
			createSubObjectOnInit = true;
			subObjectDistanceToCamera = 5;
			base.Init(mngr);

			taupeService = (TaupeService)mngr.activityService;
			taupeLD = (TaupeLD)mngr.activityLDParams;
			taupeService.maxActivityMultiplier = taupeLD.comboMax;
			taupeService.ActivityMultiplier = 1;

			holes = Instantiate(Resources.Load<GameObject>("activity/Taupe/Holes"), subObject.transform).transform;
			allyPrefab = Resources.Load<GameObject>("activity/Taupe/Ally");
			enemyPrefab = Resources.Load<GameObject>("activity/Taupe/Enemy");

			nextAllyTime = Time.fixedTime + (float)taupeLD.GetSpawnTimeAlly(taupeService.onAcitivityTime);
			nextEnemyTime = Time.fixedTime + (float)taupeLD.GetSpawnTimeEnemy(taupeService.onAcitivityTime);
		}

		public override void Start()
		{
			base.Start();
			commonActivityUI.barUI.gamePicto.sprite = commonActivityUI.activityPicto[5];
			commonActivityUI.barUI.jauge.gameObject.SetActive(false);
			commonActivityUI.barUI.gameTimer.gameObject.SetActive(false);
		}

		public override void PlayUpdate()
		{
			base.PlayUpdate();

			if (game.freezGame)
				return;

			// A second counts as time in the activity only if the player tapped during it.
			if (Time.fixedTime % 1f < Time.deltaTime && hasPlayed)
			{
				taupeService.onAcitivityTime++;
				hasPlayed = false;
			}

			if (Time.fixedTime >= nextEnemyTime)
			{
				ComeUp(enemyPrefab);
				nextEnemyTime = Time.fixedTime + (float)taupeLD.GetSpawnTimeEnemy(taupeService.onAcitivityTime);
			}
			if (Time.fixedTime >= nextAllyTime)
			{
				if (Random.value * 100 < taupeLD.alliedChancePercent)
					ComeUp(allyPrefab);
				nextAllyTime = Time.fixedTime + (float)taupeLD.GetSpawnTimeAlly(taupeService.onAcitivityTime);
			}

			foreach (GameObject mole in moles.Where(m => m.Value <= Time.fixedTime).Select(m => m.Key).ToList())
			{
				moles.Remove(mole);
				Destroy(mole);
				if (mole.name.StartsWith("Ally"))
				{
					game.audioManager.PlaySound(SoundName.BLOB_EPARGNE);
					Success(taupeService.CalculateManualGain(taupeLD.getAllySaveReward()));
				}
				else
				{
					game.audioManager.PlaySound(SoundName.CRABE_EPARGNE);
				}
			}

			commonActivityUI.barUI.currentGameMult.text = "" + taupeService.ActivityMultiplier;
			commonActivityUI.coinRateText.text = NumberFormat.formatBigNumber(coinPerSecond + totalGainLastSecond, 2, 3);
		}

		/// <summary>
		/// The mole comes up in a free hole for the LD's stay time; nothing when every hole is taken.
		/// </summary>
		protected void ComeUp(GameObject prefab)
		{
			List<Transform> free = holes.Cast<Transform>().Where(h => h.childCount == 0).ToList();
			if (free.Count == 0)
				return;
			GameObject mole = Instantiate(prefab, free[Random.Range(0, free.Count)]);
			moles.Add(mole, Time.fixedTime + (float)taupeLD.GetStayTime());
			game.audioManager.PlaySound(prefab == allyPrefab ? SoundName.BLOB_NORMAL : SoundName.CRABE_NORMAL);
		}

		protected override void OnTouchDown(Gesture gesture)
		{
			base.OnTouchDown(gesture);
			hasPlayed = true;

			// The island's hit boxes stand between the camera and the holes.
			GameObject mole = GetObjectUnderGesture(gesture, ~game.cameraControl.activityHitBoxesMask);
			if (mole == null || !moles.ContainsKey(mole))
				return;
			moles.Remove(mole);
			Destroy(mole);
			if (mole.name.StartsWith("Ally"))
			{
				game.audioManager.PlaySound(SoundName.BLOB_FRAPPE);
				successCount = 0;
				taupeService.ActivityMultiplier = 1;
				MultiplierChange(0.8f);
			}
			else
			{
				game.audioManager.PlaySound(SoundName.CRABE_FRAPPE);
				Success(taupeService.manualGain);
			}
		}

		/// <summary>
		/// Pays the gain; every successNumForOneCombo successes raise the combo.
		/// </summary>
		protected void Success(double gain)
		{
			taupeService.ManualIncrement(gain);
			successCount++;
			if (successCount % taupeLD.successNumForOneCombo == 0)
			{
				taupeService.ActivityMultiplier++;
				MultiplierChange(1.5f);
			}
		}
	}
}
