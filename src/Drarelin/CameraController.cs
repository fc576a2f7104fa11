using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Drarelin
{
	/// <summary>
	/// The island camera: it orbits the island while navigating, tweens to the activities' points
	/// of view (CameraPOV) and back, and casts the screen rays that find what a tap hits.
	/// </summary>
	public class CameraController : MonoBehaviour
	{
		public Camera cam;
		/// <summary>The point the orbit turns around.</summary>
		public Transform orbitCenter;
		public float minDistance = 10f;
		public float maxDistance = 30f;
		/// <summary>Layers of the activities' hit boxes.</summary>
		public LayerMask activityHitBoxesMask;
		/// <summary>Seconds of a tween when none is given.</summary>
		public float tweenDuration = 1f;

		public CameraControllerState currentState = CameraControllerState.MOVE;

		/// <summary>The player may move the camera and tap the island: in MOVE state and not tweening.</summary>
		public bool manualControlEnabled
		{
			get { return currentState == CameraControllerState.MOVE && !isTweening; }
		}

		public bool isTweening { get; private set; }

		/// <summary>The orbit view the camera returns to (SaveCurrentPOV, else the view at start).</summary>
		CameraPOV orbitPOV;
		IEnumerator tween;

		void Awake()
		{
			if (cam == null) cam = GetComponent<Camera>();
		}

		void Start()
		{
			if (orbitPOV == null) orbitPOV = CloneCurrentPOV();
		}

		/// <summary>The camera's current point of view; its target is the point looked at, at the orbit center's distance.</summary>
		public CameraPOV CloneCurrentPOV()
		{
			CameraPOV pov = new CameraPOV();
			pov.FromCamera(cam);
			float dist = orbitCenter != null ? Vector3.Distance(cam.transform.position, orbitCenter.position) : (minDistance + maxDistance) / 2f;
			if (dist <= 0.001f) dist = 1f;
			pov.target = cam.transform.position + cam.transform.forward * dist;
			return pov;
		}

		public void SaveCurrentPOV()
		{
			orbitPOV = CloneCurrentPOV();
		}

		/// <summary>Moves the camera at once and returns the point of view it had before; a tween under way goes on.</summary>
		public CameraPOV JumpTo(CameraPOV pov)
		{
			CameraPOV previous = CloneCurrentPOV();
			pov.ToCamera(cam);
			return previous;
		}

		/// <summary>Moves the camera to pov over duration seconds (tweenDuration when negative), then calls onComplete.</summary>
		public void StartCameraTweenToPOV(CameraPOV pov, Action onComplete = null, float duration = -1f)
		{
			StopTween();
			StartCoroutine(tween = Tween(CloneCurrentPOV(), pov.Clone(), duration < 0 ? tweenDuration : duration, onComplete));
		}

		/// <summary>Tweens back to the orbit view.</summary>
		public void TweenBackToOrbit()
		{
			StartCameraTweenToPOV(orbitPOV ?? CloneCurrentPOV());
		}

		void StopTween()
		{
			if (tween != null)
			{
				StopCoroutine(tween);
				tween = null;
			}
			isTweening = false;
		}

		IEnumerator Tween(CameraPOV from, CameraPOV to, float duration, Action onComplete)
		{
			isTweening = true;
			CameraPOV current = from.Clone();
			current.orthographic = to.orthographic;
			float start = Time.time;
			float t = 0f;
			while (t < 1f)
			{
				t = duration > 0f ? Mathf.Clamp01((Time.time - start) / duration) : 1f;
				float e = Mathf.SmoothStep(0f, 1f, t);
				current.position = Vector3.Lerp(from.position, to.position, e);
				current.target = Vector3.Lerp(from.target, to.target, e);
				current.fieldOfView = Mathf.Lerp(from.fieldOfView, to.fieldOfView, e);
				current.orthographicSize = Mathf.Lerp(from.orthographicSize, to.orthographicSize, e);
				current.ToCamera(cam);
				if (t < 1f) yield return null;
			}
			to.ToCamera(cam);
			isTweening = false;
			tween = null;
			if (onComplete != null) onComplete();
		}

		/// <summary>Casts a ray from a screen point through the camera; Key tells whether it hit.</summary>
		public KeyValuePair<bool, RaycastHit> CastScreenRay(Vector2 screenPosition)
		{
			return Cast(screenPosition, ~0);
		}

		public KeyValuePair<bool, RaycastHit> CastScreenRay(Vector2 screenPosition, LayerMask mask)
		{
			return Cast(screenPosition, mask.value);
		}

		KeyValuePair<bool, RaycastHit> Cast(Vector2 screenPosition, int mask)
		{
			Ray ray = cam.ScreenPointToRay(new Vector3(screenPosition.x, screenPosition.y, 0f));
			RaycastHit hit;
			bool touched = Physics.Raycast(ray, out hit, Mathf.Infinity, mask);
			return new KeyValuePair<bool, RaycastHit>(touched, hit);
		}
	}
}
