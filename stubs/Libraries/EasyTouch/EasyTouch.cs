// Stand-in for EasyTouch (HedgehogTeam.EasyTouch): turns the touches the host or a test feeds in into
// On_TouchDown (every frame while a finger is down), On_TouchUp (once) and On_SimpleTap (a short release),
// each telling whether the touch is over the interface.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace HedgehogTeam.EasyTouch
{
	public class EasyTouch : MonoBehaviour
	{
		public delegate void TouchDownHandler(Gesture gesture);
		public delegate void TouchUpHandler(Gesture gesture);
		public delegate void SimpleTapHandler(Gesture gesture);

		public static event TouchDownHandler On_TouchDown;
		public static event TouchUpHandler On_TouchUp;
		public static event SimpleTapHandler On_SimpleTap;

		/// <summary>A release within this many real seconds of the press is a simple tap.</summary>
		public static float longTapTime = 1f;
		/// <summary>A finger that moved farther than this (pixels) is no longer a tap.</summary>
		public static float stationaryTolerance = 15f;

		private class Finger
		{
			public int index;
			public Vector2 startPosition, position, lastPosition;
			public float startTime;
			public bool started, released;
		}

		private static EasyTouch driver;
		private static readonly Dictionary<int, Finger> fingers = new Dictionary<int, Finger>();

		// ---- Stand-in-only feed: events are raised from the next frames' Update. ----

		/// <summary>Puts a finger down at a screen point (or moves it if already down).</summary>
		public static void FeedTouchDown(Vector2 screenPos, int fingerIndex = 0)
		{
			EnsureDriver();
			Finger f;
			if (!fingers.TryGetValue(fingerIndex, out f) || f.released)
			{
				f = new Finger { index = fingerIndex, startPosition = screenPos, position = screenPos, lastPosition = screenPos };
				fingers[fingerIndex] = f;
			}
			else
			{
				f.position = screenPos;
			}
		}

		/// <summary>Lifts a finger: On_TouchUp (and On_SimpleTap if short) on the next frame after its first down frame.</summary>
		public static void FeedTouchUp(int fingerIndex = 0)
		{
			Finger f;
			if (fingers.TryGetValue(fingerIndex, out f))
			{
				f.released = true;
			}
		}

		/// <summary>A tap: down on the next frame, then up and simple tap on the frame after.</summary>
		public static void FeedTap(Vector2 screenPos, int fingerIndex = 0)
		{
			FeedTouchDown(screenPos, fingerIndex);
			FeedTouchUp(fingerIndex);
		}

		/// <summary>True while a fed touch has not yet been fully raised.</summary>
		public static bool HasPendingTouches { get { return fingers.Count > 0; } }

		/// <summary>
		/// Whether a screen point falls on an active raycast target of a screen-space canvas that no
		/// canvas group lets rays through (EasyTouch asks the UI's raycasters). A root canvas covers the screen.
		/// </summary>
		internal static bool IsScreenPositionOverUI(Vector2 position)
		{
			Vector3[] screen = new Vector3[4], corners = new Vector3[4];
			foreach (Graphic g in FindObjectsOfType<Graphic>())
			{
				if (!g.raycastTarget || !g.isActiveAndEnabled) continue;
				Canvas canvas = g.GetComponentInParent<Canvas>();
				if (canvas == null || canvas.rootCanvas.renderMode == RenderMode.WorldSpace) continue;
				if (g.GetComponentsInParent<CanvasGroup>().Any(group => !group.blocksRaycasts)) continue;
				((RectTransform)canvas.rootCanvas.transform).GetWorldCorners(screen);
				((RectTransform)g.transform).GetWorldCorners(corners);
				Vector3 p = screen[0] + Vector3.Scale(screen[2] - screen[0], new Vector3(position.x / Screen.width, position.y / Screen.height, 0f));
				if (p.x >= corners[0].x && p.x <= corners[2].x && p.y >= corners[0].y && p.y <= corners[2].y) return true;
			}
			return false;
		}

		private static void EnsureDriver()
		{
			if (driver != null)
			{
				return;
			}
			GameObject go = new GameObject("EasyTouch");
			driver = go.AddComponent<EasyTouch>();
			DontDestroyOnLoad(go);
		}

		void Awake()
		{
			if (driver == null)
			{
				driver = this;
			}
		}

		void OnDestroy()
		{
			if (driver == this)
			{
				driver = null;
			}
		}

		void Update()
		{
			if (driver != this)
			{
				return;
			}
			float now = Time.realtimeSinceStartup;
			List<Finger> snapshot = new List<Finger>(fingers.Values);
			foreach (Finger f in snapshot)
			{
				if (!f.started)
				{
					f.started = true;
					f.startTime = now;
					Raise(On_TouchDown, f, now);
				}
				else if (f.released)
				{
					fingers.Remove(f.index);
					Gesture g = MakeGesture(f, now);
					if (On_TouchUp != null) On_TouchUp(g);
					bool stationary = (f.position - f.startPosition).magnitude <= stationaryTolerance;
					if (stationary && g.actionTime < longTapTime && On_SimpleTap != null)
					{
						On_SimpleTap(MakeGesture(f, now));
					}
				}
				else
				{
					Raise(On_TouchDown, f, now);
				}
				f.lastPosition = f.position;
			}
			// the fingers still down are the screen's touches, as Unity's Input reads them
			List<Touch> held = new List<Touch>();
			foreach (Finger f in fingers.Values)
			{
				held.Add(new Touch { fingerId = f.index, position = f.position, phase = TouchPhase.Stationary });
			}
			Input.SetTouches(held.ToArray());
			Input.SetMouseButton(0, held.Count > 0);
		}

		private static void Raise(TouchDownHandler handler, Finger f, float now)
		{
			if (handler != null)
			{
				handler(MakeGesture(f, now));
			}
		}

		private static Gesture MakeGesture(Finger f, float now)
		{
			return new Gesture
			{
				fingerIndex = f.index,
				touchCount = fingers.Count + (fingers.ContainsKey(f.index) ? 0 : 1),
				startPosition = f.startPosition,
				position = f.position,
				deltaPosition = f.position - f.lastPosition,
				actionTime = now - f.startTime,
				deltaTime = Time.deltaTime,
				isOverGui = IsScreenPositionOverUI(f.position),
			};
		}
	}
}
