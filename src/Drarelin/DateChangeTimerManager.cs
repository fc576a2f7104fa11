using System.Collections.Generic;
using UnityEngine;

namespace Drarelin
{
	/// <summary>
	/// Drives the scheduler's DateChangeTimers from the engine clock (Time.realtimeSinceStartup).
	/// SchedulerService calls Tick every frame; while isPlaying is false the elapsed time is dropped.
	/// </summary>
	public class DateChangeTimerManager
	{
		public bool isPlaying = true;

		List<DateChangeTimer> timers = new List<DateChangeTimer>();
		float lastTick = -1;

		public void Add(DateChangeTimer timer)
		{
			if (!timers.Contains(timer))
				timers.Add(timer);
		}

		public void Remove(DateChangeTimer timer)
		{
			timers.Remove(timer);
		}

		public void Tick()
		{
			float now = Time.realtimeSinceStartup;
			if (lastTick < 0)
				lastTick = now;
			double delta = now - lastTick;
			lastTick = now;

			if (!isPlaying || delta <= 0)
				return;

			foreach (DateChangeTimer timer in timers.ToArray())
				timer.Advance(delta);
		}

		public void Destroy()
		{
			foreach (DateChangeTimer timer in timers.ToArray())
				timer.Destroy();
			timers.Clear();
		}
	}
}
