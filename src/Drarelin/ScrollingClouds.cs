using System.Collections.Generic;
using UnityEngine;

namespace Drarelin
{
	/// <summary>
	/// Background clouds of the balloon ride (BalloonLD.clouds), drifting left behind the coin
	/// patterns at up to maxSpeed, each coming back on the right when it leaves the view. They are
	/// children of this object and go with it.
	/// </summary>
	public class ScrollingClouds : MonoBehaviour
	{
		public float maxSpeed = 12f;
		public int cloudCount = 6;

		private class Cloud
		{
			public Transform transform;
			public float speed;
		}

		private readonly List<Cloud> clouds = new List<Cloud>();
		private float viewWidth, viewHeight;

		public void Init()
		{
			GameController game = GameController.instance;
			BalloonService service = game.services.GetService<BalloonService>(ServiceNames.Montgolfiere, true);
			BalloonLD ld = service.activityManager.activityLDParams as BalloonLD;
			if (ld == null || ld.clouds == null || ld.clouds.Length == 0) { return; }

			Camera cam = game.cameraControl.cam;
			// Clouds sit 10 units behind this plane, so the view there is a little larger.
			float dist = Vector3.Dot(transform.position - cam.transform.position, cam.transform.forward) + 10f;
			viewHeight = 2f * dist * Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
			viewWidth = viewHeight * cam.aspect;

			for (int i = 0; i < cloudCount; i++)
			{
				GameObject prefab = ld.clouds[Random.Range(0, ld.clouds.Length)];
				if (prefab == null) { continue; }
				GameObject go = Instantiate(prefab);
				go.transform.SetParent(transform, false);
				var c = new Cloud { transform = go.transform, speed = Random.Range(0.2f, 0.6f) * maxSpeed };
				c.transform.localPosition = new Vector3(Random.Range(-viewWidth / 2f, viewWidth / 2f), Random.Range(-viewHeight / 2f, viewHeight / 2f), 10f);
				clouds.Add(c);
			}
		}

		void Update()
		{
			GameController game = GameController.instance;
			if (game != null && game.freezGame) { return; }
			foreach (var c in clouds)
			{
				if (c.transform == null) { continue; }
				Vector3 p = c.transform.localPosition + Vector3.left * c.speed * Time.deltaTime;
				if (p.x < -viewWidth / 2f - 5f)
				{
					p.x = viewWidth / 2f + 5f;
					p.y = Random.Range(-viewHeight / 2f, viewHeight / 2f);
				}
				c.transform.localPosition = p;
			}
		}

		void OnDestroy()
		{
			foreach (var c in clouds)
			{
				if (c.transform != null) { Destroy(c.transform.gameObject); }
			}
			clouds.Clear();
		}
	}
}
