using System;
using System.Collections;
using UnityEngine;

namespace Drarelin
{
	/// <summary>
	/// The island's flip-clock counter of days left (nbJours minus the virtual days passed).
	/// digits[0] shows the units, digits[1] the tens, and so on.
	/// </summary>
	public class CounterObject : MonoBehaviour
	{
		public FlipClockNumber[] digits;
		/// <summary>Seconds each one-day flip takes in the cinematic.</summary>
		public float dayFlipDuration = 0.35f;

		private float _number;
		public float number { get { return _number; } }

		private IEnumerator cinematic;

		/// <summary>
		/// Shows value (clamped at 0). With force the digits jump there; otherwise they flip,
		/// forward when the value grows.
		/// </summary>
		public void SetNumber(float value, bool force = false)
		{
			value = Mathf.Max(0f, value);
			bool forward = value > _number;
			_number = value;
			if (digits == null) { return; }
			float div = 1f;
			for (int i = 0; i < digits.Length; i++)
			{
				FlipClockNumber digit = digits[i];
				if (digit == null) { continue; }
				// The units keep their fraction (22.5 shows a half-turned 2); higher digits are whole.
				float d = i == 0 ? Mathf.Repeat(value, 10f) : Mathf.Floor(value / div) % 10f;
				div *= 10f;
				if (force || !digit.gameObject.activeInHierarchy)
				{
					digit.ResetNumber();
					IEnumerator e = digit.TweenToNumber(d, true, forward);
					while (e.MoveNext()) { }
				}
				else
				{
					if (digit.tweening) { digit.ResetNumber(); }
					digit.StartCoroutine(digit.TweenToNumber(d, false, forward, dayFlipDuration));
				}
			}
		}

		/// <summary>Shows the current days left at once.</summary>
		public void UpdateTime()
		{
			SetNumber(GetDaysLeft(), true);
		}

		/// <summary>
		/// Plays the change of days: shows the days left as they were before the change (now plus
		/// days, since days passed were added), then flips one day at a time to the current value and
		/// calls onEnd. Negative days run the counter up, as after a relapse.
		/// </summary>
		public void LaunchCinematic(double days, Action onEnd)
		{
			if (cinematic != null) { StopCoroutine(cinematic); }
			StartCoroutine(cinematic = Cinematic(days, onEnd));
		}

		private IEnumerator Cinematic(double days, Action onEnd)
		{
			float target = GetDaysLeft();
			float start = Mathf.Max(0f, target + (float)days);
			SetNumber(start, true);
			yield return new WaitForSeconds(0.5f);

			float step = target < start ? -1f : 1f;
			float value = start;
			while (Mathf.Abs(target - value) > 0.0001f)
			{
				value = Mathf.Abs(target - value) <= 1f ? target : value + step;
				SetNumber(value);
				yield return new WaitForSeconds(dayFlipDuration);
				while (IsTweening()) { yield return null; }
			}
			SetNumber(target, true);
			cinematic = null;
			if (onEnd != null) { onEnd(); }
		}

		private bool IsTweening()
		{
			if (digits == null) { return false; }
			foreach (var d in digits)
			{
				if (d != null && d.tweening) { return true; }
			}
			return false;
		}

		private float GetDaysLeft()
		{
			GameController game = GameController.instance;
			return (float)game.gameSettings.nbJours - (float)game.scheduleService.GetVirtualDaysPassed(true);
		}
	}
}
