using System;
using System.Collections.Generic;
using UnityEngine;
using HedgehogTeam.EasyTouch;

namespace Drarelin
{
	/// <summary>
	/// The balancing cat of the yoga activity. The cat leans between levelDesign.minAngle and
	/// maxAngle and topples away from upright (catGrav, times the sine of the lean); holding a finger on the left half of the
	/// screen pushes it left, on the right half right (touchVelIncrement). A zone (the cone) of
	/// toleranceAngle degrees moves to a new random lean every minWait..maxWait seconds (shorter
	/// with difficulty). distance is 0 at the zone's centre and 1 at its edge or beyond. The LD's
	/// speeds are per 1/60 s frame, on a lean normalised to -1..1, and timeScale slows the whole
	/// simulation (the MATRIX state). In DIVINLOAD and DIVINUNLOAD the behaviour turns the cat, so
	/// the simulation only reads its lean back.
	/// </summary>
	public class YogaCat : MonoBehaviour
	{
		public delegate void CatStateChange(YogaCatState oldState, YogaCatState newState);

		public event CatStateChange OnStateChange;
		public event Action OnCatInTheZone;
		public event Action OnCatOutZone;
		/// <summary>Raised once while in the zone when the cat drifts past the zone's outer part.</summary>
		public event Action OnCatLeaving;

		/// <summary>The rotating body; its local z rotation is the lean.</summary>
		public Transform cat;
		public SpriteRenderer catHaloSprite;
		public Animator animator;

		[HideInInspector] public YogaLD levelDesign;
		[HideInInspector] public float timeScale = 1f;
		/// <summary>Activity seconds played, for the difficulty of the zone moves.</summary>
		[HideInInspector] public float serviceOnAcitivityTime;

		private YogaCatState _state = YogaCatState.NORMAL;
		public YogaCatState state
		{
			get { return _state; }
			set
			{
				if (_state == value) { return; }
				YogaCatState old = _state;
				_state = value;
				if (OnStateChange != null) { OnStateChange(old, value); }
			}
		}

		private float _distance = 1f;
		public float distance { get { return _distance; } }

		private bool _inZone;

		/// <summary>Current lean and zone centre, in degrees.</summary>
		public float angle { get { return LeanToAngle(lean); } }
		public float zoneAngle { get { return _zoneAngle; } }

		private bool running;
		private float lean;
		private float leanVelocity;
		private float _zoneAngle;
		private float zoneTarget;
		private float nextZoneMove;
		private float zoneTime;
		private bool leavingRaised;
		private readonly Dictionary<int, Vector2> heldFingers = new Dictionary<int, Vector2>();

		public void StartCat()
		{
			lean = 0;
			leanVelocity = 0;
			_zoneAngle = zoneTarget = 0;
			zoneTime = 0;
			nextZoneMove = NextZoneWait();
			_inZone = false;
			leavingRaised = false;
			heldFingers.Clear();
			ApplyLean();
			EasyTouch.On_TouchDown -= OnTouchDown;
			EasyTouch.On_TouchUp -= OnTouchUp;
			EasyTouch.On_TouchDown += OnTouchDown;
			EasyTouch.On_TouchUp += OnTouchUp;
			running = true;

			// Starting puts the cat in NORMAL and tells the listeners, even if it already was.
			YogaCatState old = _state;
			_state = YogaCatState.NORMAL;
			if (OnStateChange != null) { OnStateChange(old, _state); }
		}

		public void StopCat()
		{
			running = false;
			heldFingers.Clear();
			EasyTouch.On_TouchDown -= OnTouchDown;
			EasyTouch.On_TouchUp -= OnTouchUp;
		}

		public void SetTrigger(string trigger)
		{
			if (animator != null) { animator.SetTrigger(trigger); }
		}

		private void OnTouchDown(Gesture gesture)
		{
			if (gesture.IsOverUIElement()) { return; }
			heldFingers[gesture.fingerIndex] = gesture.position;
		}

		private void OnTouchUp(Gesture gesture)
		{
			heldFingers.Remove(gesture.fingerIndex);
		}

		void Update()
		{
			if (!running || levelDesign == null) { return; }
			if (GameController.instance != null && GameController.instance.freezGame) { return; }

			float dt = Time.deltaTime * timeScale;
			float frames = dt * 60f;
			YogaLD ld = levelDesign;

			if (_state == YogaCatState.DIVINLOAD || _state == YogaCatState.DIVINUNLOAD)
			{
				lean = AngleToLean(SignedAngle(cat != null ? cat.localRotation.eulerAngles.z : 0f));
				leanVelocity = 0;
			}
			else
			{
				bool divin = _state == YogaCatState.DIVIN;
				float grav = divin ? ld.divinGrav : ld.catGrav;
				float push = divin ? ld.divinSpeed : ld.touchVelIncrement;

				// Upright is unstable: a cat standing exactly upright (at the start, after the divine
				// phase) is nudged to a random side, and topples from there.
				if (lean == 0f) lean = UnityEngine.Random.Range(-0.01f, 0.01f);
				// Toppling grows with the sine of the lean, so a push beats it up to 90 degrees.
				leanVelocity += grav * Mathf.Sin(angle * Mathf.Deg2Rad) * frames;
				foreach (var p in heldFingers.Values)
				{
					leanVelocity += (p.x < Screen.width * 0.5f ? push : -push) * frames;
				}
				leanVelocity = Mathf.Clamp(leanVelocity, -ld.maxAngSpeed, ld.maxAngSpeed);
				lean += leanVelocity * frames;
				if (lean > 1f || lean < -1f)
				{
					lean = Mathf.Clamp(lean, -1f, 1f);
					leanVelocity = 0;
				}
				ApplyLean();
			}

			MoveZone(dt);
			UpdateDistance();
		}

		private void MoveZone(float dt)
		{
			zoneTime += dt;
			if (zoneTime >= nextZoneMove)
			{
				zoneTime = 0;
				nextZoneMove = NextZoneWait();
				zoneTarget = UnityEngine.Random.Range(levelDesign.minAngle, levelDesign.maxAngle);
			}
			// The cone glides to its new place at up to 30 degrees per second.
			_zoneAngle = Mathf.MoveTowards(_zoneAngle, zoneTarget, 30f * dt);
		}

		private void UpdateDistance()
		{
			float tolerance = _state == YogaCatState.DIVIN ? levelDesign.divinTol : levelDesign.toleranceAngle;
			float half = Mathf.Max(0.0001f, tolerance * 0.5f);
			float diff = Mathf.Abs(angle - _zoneAngle);
			float oldDistance = _distance;
			_distance = Mathf.Clamp01(diff / half);
			bool nowIn = diff < half;

			if (nowIn != _inZone)
			{
				_inZone = nowIn;
				leavingRaised = false;
				if (nowIn) { if (OnCatInTheZone != null) OnCatInTheZone(); }
				else { if (OnCatOutZone != null) OnCatOutZone(); }
			}
			else if (nowIn)
			{
				if (!leavingRaised && _distance > 0.6f && _distance > oldDistance)
				{
					leavingRaised = true;
					if (OnCatLeaving != null) OnCatLeaving();
				}
				else if (leavingRaised && _distance < 0.4f)
				{
					leavingRaised = false;
				}
			}
		}

		private float NextZoneWait()
		{
			if (levelDesign == null) { return 1f; }
			float d = levelDesign.difficultyTimerMaxValue > 0 ? serviceOnAcitivityTime / levelDesign.difficultyTimerMaxValue : 1f;
			float min = Mathf.Lerp(levelDesign.minWait, levelDesign.minWaitHard, d);
			float max = Mathf.Lerp(levelDesign.maxWait, levelDesign.maxWaitHard, d);
			return UnityEngine.Random.Range(min, max);
		}

		private void ApplyLean()
		{
			if (cat != null) { cat.localRotation = Quaternion.Euler(0, 0, angle); }
		}

		private float LeanToAngle(float l)
		{
			if (levelDesign == null) { return 0; }
			return l >= 0 ? l * levelDesign.maxAngle : -l * levelDesign.minAngle;
		}

		private float AngleToLean(float a)
		{
			if (levelDesign == null) { return 0; }
			if (a >= 0) { return levelDesign.maxAngle != 0 ? Mathf.Clamp(a / levelDesign.maxAngle, 0, 1) : 0; }
			return levelDesign.minAngle != 0 ? Mathf.Clamp(-a / levelDesign.minAngle, -1, 0) : 0;
		}

		private static float SignedAngle(float a)
		{
			return a > 180f ? a - 360f : a;
		}

		void OnDestroy()
		{
			StopCat();
		}
	}
}
