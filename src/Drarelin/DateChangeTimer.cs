namespace Drarelin
{
	/// <summary>
	/// Fires OnInterval each time a whole unit (second, minute, hour or day) of playing time has
	/// passed, with the seconds elapsed since the previous fire.
	/// </summary>
	public class DateChangeTimer
	{
		public delegate void IntervalDelegate(double delta);

		public event IntervalDelegate OnInterval;

		public DateChangeTimerUnit unit;
		/// <summary>
		/// Length of one interval in seconds.
		/// </summary>
		public double interval;

		DateChangeTimerManager manager;
		double accumulated;

		public DateChangeTimer(DateChangeTimerManager manager, DateChangeTimerUnit unit)
		{
			this.manager = manager;
			this.unit = unit;
			switch (unit)
			{
				case DateChangeTimerUnit.Seconds: interval = 1; break;
				case DateChangeTimerUnit.Minutes: interval = 60; break;
				case DateChangeTimerUnit.Hours: interval = 3600; break;
				default: interval = 86400; break;
			}
			manager.Add(this);
		}

		/// <summary>
		/// Adds elapsed seconds. Several whole intervals passed at once fire once, with their total.
		/// </summary>
		public void Advance(double seconds)
		{
			accumulated += seconds;
			if (accumulated < interval)
				return;
			double whole = System.Math.Floor(accumulated / interval) * interval;
			accumulated -= whole;
			if (OnInterval != null)
				OnInterval(whole);
		}

		public void Destroy()
		{
			OnInterval = null;
			if (manager != null)
			{
				manager.Remove(this);
				manager = null;
			}
		}
	}
}
