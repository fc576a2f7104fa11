global using Funk.Signals;

using System;
using System.Collections.Generic;

namespace Funk.Signals
{
	/// <summary>
	/// A signal that calls its listeners on Dispatch. Listeners take no argument or the dispatched
	/// payload; a higher priority is called first, equal priorities in the order they were added.
	/// Adding a listener already present does nothing.
	/// </summary>
	public class SignalDispatcher : IDisposable
	{
		private class Listener
		{
			public Delegate handler;
			public Action<object> call;
			public int priority;
		}

		private List<Listener> listeners = new List<Listener>();

		public void AddEventListener(Action handler, int priority = 0)
		{
			Add(handler, payload => handler(), priority);
		}

		public void AddEventListener(Action<object> handler, int priority = 0)
		{
			Add(handler, handler, priority);
		}

		private void Add(Delegate handler, Action<object> call, int priority)
		{
			if (handler == null || IndexOf(handler) >= 0)
			{
				return;
			}
			int i = 0;
			while (i < listeners.Count && listeners[i].priority >= priority)
			{
				i++;
			}
			listeners.Insert(i, new Listener { handler = handler, call = call, priority = priority });
		}

		public void RemoveEventListener(Action handler)
		{
			Remove(handler);
		}

		public void RemoveEventListener(Action<object> handler)
		{
			Remove(handler);
		}

		private void Remove(Delegate handler)
		{
			int i = IndexOf(handler);
			if (i >= 0)
			{
				listeners.RemoveAt(i);
			}
		}

		private int IndexOf(Delegate handler)
		{
			return listeners.FindIndex(l => l.handler.Equals(handler));
		}

		/// <summary>
		/// Calls the listeners present when the dispatch starts, so listeners may add or remove
		/// listeners while it runs.
		/// </summary>
		public void Dispatch(object payload = null)
		{
			foreach (Listener l in listeners.ToArray())
			{
				l.call(payload);
			}
		}

		public void Dispose()
		{
			listeners.Clear();
		}
	}
}
