using UnityEngine;
using System.Collections;

public class FlipClockNumber : MonoBehaviour
{
	public FlipClockPlane[] planes;
	public AnimationCurve curve;

	private bool _tweening = false;
	public bool tweening
	{
		get
		{
			return _tweening;
		}
	}


	private float _number = 0;

	private void SetNumber(float num)
	{
		for(int i = 0, c = planes.Length; i < c; i++)
		{
			FlipClockPlane plane = planes[i];
			// Plates are spaced evenly round the ring, and each number turns every plate 1/c
			// further; with 4 plates and num 1, plate 0 sits at 0.25.
			float startTime = (float)i / (float)c;
			float duration = num / c;
			float time = startTime + duration;

			// Repeat wraps into one turn, and Clamp01 keeps the phase in 0..1 whatever the curve
			// returns.
			plane.phase = Mathf.Clamp01(
				curve.Evaluate(
					Mathf.Repeat(
						time + 0.05f,
						1)
					)
				);
		}

		_number = num;
	}

	public void ResetNumber()
	{
		_tweening = false;
		SetNumber(_number);
		StopAllCoroutines();
	}

	private void ExitTween(float targetNumber)
	{
		// make sure to end on the right number
		SetNumber(targetNumber);
		_tweening = false;
		return;
	}
	public IEnumerator TweenToNumber(float targetNum, bool force, bool forward, float duration = -1)
	{
		
		// if forcing the set (started just as tween begins) or we're trying to
		// set the same number that we're already on, just set it.
		if (force || (!force && targetNum == _number))
		{
			ExitTween(targetNum);
			yield break;
		}

		if (_tweening)
		{
			Debug.LogError("[FlipClockNumber] trying to tween " + gameObject.name + " but it's already tweening...");
			ExitTween(targetNum);
			yield break;
		}
		float startNum = _number;
		float startTime = Time.unscaledTime;

		float diff = Mathf.Abs(targetNum - _number);

		// default to not wrapping around (dribbling down the blocks)
		float target = targetNum;

		// going up the clock, make sure we cross over the reset point.

		// going down, we don't want to cross the reset point.
		if (forward)
		{
			// forwards and target = 0, meaning we already cleared 10, the next target
			// is 10 to roll over and the 0 flip clock pops into view from underneath.
			if (target == 0)
			{
				// Roll forward from 9 to 10 rather than back down to 0.
				target = 10;
			}
		}
		else if (startNum == 0)
		{
			// Counting down from 0 starts at 10, so 0 to 9 is one step.
			startNum = 10;
		}

		float steps = Mathf.Abs(target - startNum);

		float dur = (0.35f * steps);

		if (duration > 0)
		{
			dur = (duration * steps);
		}



		

		_tweening = true;
		while (Time.unscaledTime - startTime < dur)
		{
			float t = (Time.unscaledTime - startTime) / dur;
			SetNumber(Mathf.Lerp(startNum, target, t));
			yield return null;
		}
		// The roll to 10 ends on 0, so the next forward tween starts from 0.
		ExitTween(targetNum);
	}
}
