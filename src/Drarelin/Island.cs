/*
 * Drives the island's look from a progress value between 0 and 1. The soil curve sets a shader
 * float on the island material and blends the river and water color between two colors. The plant
 * curve decides how many decoration objects are active, counting from the start of the array.
 * Awake and OnValidate apply startProgress, and once the profile is ready the scheduler's
 * normalized progress is applied. OnDestroy resets the shared materials to progress 0.
 */
using UnityEngine;

using System;

namespace Drarelin
{
	public class Island : MonoBehaviour {

		public Material islandMaterial;
		public Material riverMaterial;
		public Material waterMaterial;
		public CounterObject counter;

		[HideInInspector()]
		[SerializeField()]
		public GameObject[] deco; 

		public Color waterStart;
		public Color waterEnd;
		public AnimationCurve soilEvolution;
		public AnimationCurve plantEvolution;

		protected GameController game;

		public static Island instance;

		void Awake(){
			gameObject.transform.position = Vector3.zero;
			instance = this;
			SetIslandProgress (startProgress);
		}

		public void ResetIsland(){
			SetIslandProgress (startProgress);
		}

		void Start () {
			game = GameController.instance;
			game.OnProfileReady.AddEventListener (SetIslandToCurrentProgress, 10);
		}

		public void SetIslandToCurrentProgress(){ 
			SetIslandProgress( (float)game.scheduleService.GetNormalizedProgress() );
		}

		[Range(0,1)]
		public float startProgress;

		public void SetIslandProgress( float t = 1) {

			float ts = soilEvolution.Evaluate(t);
			ts = Mathf.Clamp01 (ts);
			islandMaterial.SetFloat ("_fieldT", ts);
			Color diffuseColor = Color.Lerp (waterStart, waterEnd, ts);
			riverMaterial.SetColor ("_Diffuse_color", diffuseColor);
			waterMaterial.SetColor ("_Diffuse_color", diffuseColor);

			float tp = plantEvolution.Evaluate (t);
			tp = Mathf.Clamp01 (tp);
			var n = deco.Length;
			// Worked case: 12 deco objects with a plant value of 0.5 give 6, so indices 0 to 5 are
			// shown and 6 to 11 hidden.
			int nShow = Mathf.RoundToInt (tp * n);

			for (int i = 0 ; i<n ; i++) {
				var decoObj = deco[i];
				if (i >= nShow) {
					if (decoObj.activeSelf) decoObj.SetActive (false);
				} else {
					if (!decoObj.activeSelf) decoObj.SetActive (true);
				}
			}
		
		}


		void OnValidate(){
			gameObject.transform.position = Vector3.zero;
			SetIslandProgress (startProgress);
		}

		void OnDestroy(){
			SetIslandProgress (0);
		}

	}
}
