using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Tweens as coroutines: the step gets the progress from 0 to 1 over the duration, in game time.
/// </summary>
public static class Coroutween
{
	public static IEnumerator Animate(float duration, Action<float> step)
	{
		for (float t = 0f; t < duration; t += Time.deltaTime)
		{
			step(t / duration);
			yield return null;
		}
		step(1f);
	}
}
