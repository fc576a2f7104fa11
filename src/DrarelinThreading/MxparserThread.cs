using System.Collections.Generic;
using System.Threading;
using Drarelin;

namespace DrarelinThreading
{
	/// <summary>
	/// Evaluates the conditions of a batch of events on a worker thread, so that the frame goes on
	/// meanwhile. Each event's result lands in its condition's cache, where EvaluateCondition reads
	/// it with useCachedValue.
	/// </summary>
	public class MxparserThread
	{
		static MxparserThread instance;
		public static MxparserThread Instance
		{
			get
			{
				if (instance == null) instance = new MxparserThread();
				return instance;
			}
		}

		/// <summary>
		/// 0 while a batch runs, 1 when the worker is idle.
		/// </summary>
		public static volatile int EvaluationDone = 1;
		/// <summary>
		/// How many events of the running batch have been evaluated.
		/// </summary>
		public static volatile int evalProgress = 0;

		List<GameDataEvent> events = new List<GameDataEvent>();

		public void ClearExpressions()
		{
			events.Clear();
		}

		public void AddGameDataEvent(GameDataEvent gameDataEvent)
		{
			events.Add(gameDataEvent);
		}

		public void RunEvaluation()
		{
			EvaluationDone = 0;
			evalProgress = 0;
			List<GameDataEvent> batch = new List<GameDataEvent>(events);
			Thread worker = new Thread(() =>
			{
				try
				{
					foreach (GameDataEvent e in batch)
					{
						ExpressionWrapper condition = e.GetCondition();
						if (e.HasCondition() && condition != null)
						{
							condition.cachedResult = condition.expression.calculate();
							condition.cacheExists = 1;
						}
						evalProgress++;
					}
				}
				finally
				{
					EvaluationDone = 1;
				}
			});
			worker.IsBackground = true;
			worker.Start();
		}
	}
}
