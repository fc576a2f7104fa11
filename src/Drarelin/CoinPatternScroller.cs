using System;
using System.Collections.Generic;
using UnityEngine;

namespace Drarelin
{
	/// <summary>
	/// Scrolls the balloon's coin patterns from the right edge of the view to the left at speed
	/// (units per second), in the plane of the object it sits on. Patterns come from the forced
	/// queue first (the full pattern after a word is complete), else at random from the level's
	/// group (BalloonLD.GetPatternsForLevel). Cells are BalloonLD.CoinPatternCellW by
	/// CoinPatternCellH, the grid centred vertically. A LETTER cell holds the next letter of the
	/// word not found yet. A pattern that leaves the view is reported to OnPatternPassedAndCollected
	/// if it counts in multiplier tracking.
	/// </summary>
	public class CoinPatternScroller : MonoBehaviour
	{
		/// <summary>The word's letters in order; "Lettre_T" is there twice.</summary>
		static readonly string[] word = {
			"Lettre_S", "Lettre_M", "Lettre_O", "Lettre_K", "Lettre_I", "Lettre_T", "Lettre_T", "Lettre_E", "Lettre_N" };

		public float speed = 12f;
		/// <summary>Empty cells left between two patterns.</summary>
		public int patternGapCells = 2;
		public Action<CoinPatternObject> OnPatternPassedAndCollected;
		public Queue<CoinPatternData> forceCoinPatternsQueue = new Queue<CoinPatternData>();

		private readonly List<CoinPatternObject> patterns = new List<CoinPatternObject>();
		/// <summary>Letters of the word found in order; the next one offered is word[found].</summary>
		private int found;
		private BalloonLD ld;
		private BalloonService service;
		private float viewWidth;
		private bool initialized;

		public void Init()
		{
			GameController game = GameController.instance;
			service = game.services.GetService<BalloonService>(ServiceNames.Montgolfiere, true);
			ld = service.activityManager.activityLDParams as BalloonLD;
			viewWidth = ViewWidth(game.cameraControl.cam);
			initialized = true;
			SpawnNext();
		}

		void Update()
		{
			if (!initialized) { return; }
			GameController game = GameController.instance;
			if (game != null && game.freezGame) { return; }

			float half = viewWidth / 2f;
			for (int i = patterns.Count - 1; i >= 0; i--)
			{
				CoinPatternObject p = patterns[i];
				p.transform.localPosition += Vector3.left * speed * Time.deltaTime;
				if (p.transform.localPosition.x + p.width < -half)
				{
					patterns.RemoveAt(i);
					if (p.data != null && p.data.countsInMultiplierTracking && OnPatternPassedAndCollected != null)
					{
						OnPatternPassedAndCollected(p);
					}
					Destroy(p.gameObject);
				}
			}

			// The next pattern follows once the last one is fully on screen plus the gap.
			CoinPatternObject last = patterns.Count > 0 ? patterns[patterns.Count - 1] : null;
			if (last == null || last.transform.localPosition.x + last.width + patternGapCells * ld.CoinPatternCellW <= half)
			{
				SpawnNext();
			}
		}

		/// <summary>Queues data count times; queued patterns come before the level's.</summary>
		public void ForceQueuePatternData(CoinPatternData data, int count)
		{
			for (int i = 0; i < count; i++) { forceCoinPatternsQueue.Enqueue(data); }
		}

		/// <summary>
		/// A letter of the word was taken (its base name, e.g. "Lettre_S"). Only the one awaited
		/// counts: a copy of a letter already found (spawned before it was taken) does not.
		/// </summary>
		public void FoundLettre(string letterName)
		{
			if (letterName != word[found]) { return; }
			found = (found + 1) % word.Length;
		}

		/// <summary>Removes a coin; a collected one no longer counts as left in its pattern.</summary>
		public void DisposeCoin(GameObject coin, bool collected)
		{
			if (collected)
			{
				foreach (var p in patterns)
				{
					if (p.coins.Remove(coin)) { break; }
				}
			}
			Destroy(coin);
		}

		public void Dispose()
		{
			foreach (var p in patterns)
			{
				if (p != null) { Destroy(p.gameObject); }
			}
			patterns.Clear();
			forceCoinPatternsQueue.Clear();
			initialized = false;
		}

		private void SpawnNext()
		{
			CoinPatternData data;
			if (forceCoinPatternsQueue.Count > 0)
			{
				data = forceCoinPatternsQueue.Dequeue();
			}
			else
			{
				CoinPatternData[] group = ld.GetPatternsForLevel((int)service.onAcitivityTime).patterns;
				data = group[UnityEngine.Random.Range(0, group.Length)];
			}

			var go = new GameObject("CoinPattern " + data.name);
			go.transform.SetParent(transform, false);
			var cpo = go.AddComponent<CoinPatternObject>();
			cpo.data = data;
			cpo.width = data.gridWidth * ld.CoinPatternCellW;
			go.transform.localPosition = Vector3.right * (viewWidth / 2f);

			float bottom = -data.gridHeight * ld.CoinPatternCellH / 2f;
			foreach (CoinGridCell cell in data.cells)
			{
				bool letter = cell.content == CoinGridCell.Content.LETTER;
				GameObject item = Instantiate(letter ? LetterPrefab() : ld.coin);
				item.transform.SetParent(go.transform, false);
				item.transform.localPosition = new Vector3((cell.x + 0.5f) * ld.CoinPatternCellW, bottom + (cell.y + 0.5f) * ld.CoinPatternCellH, 0);
				(letter ? cpo.letters : cpo.coins).Add(item);
			}
			cpo.totalCoins = cpo.coins.Count;
			patterns.Add(cpo);
		}

		/// <summary>The LD's letter prefab of the next letter of the word ("Lettre_T" for both Ts).</summary>
		private GameObject LetterPrefab()
		{
			foreach (GameObject prefab in ld.letters)
			{
				if (prefab.name.StartsWith(word[found])) { return prefab; }
			}
			return null;
		}

		/// <summary>Width of the camera's view at this object's distance.</summary>
		private float ViewWidth(Camera cam)
		{
			float dist = Vector3.Dot(transform.position - cam.transform.position, cam.transform.forward);
			float height = 2f * dist * Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
			return height * cam.aspect;
		}
	}
}
