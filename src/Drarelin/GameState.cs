using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Drarelin
{
	/// <summary>
	/// One state of the game (GameController.SwitchToState). Initialize runs when it becomes the
	/// current state, Destroy when another replaces it. Coroutines run on the GameController and
	/// stop with the state. A subclass may declare an Update method, called each frame as a
	/// MonoBehaviour's would be.
	/// </summary>
	public class GameState
	{
		protected GameController game;
		/// <summary>The arguments given to SwitchToState.</summary>
		public object[] args;

		readonly List<IEnumerator> coroutines = new List<IEnumerator>();
		readonly MethodInfo updateMethod;

		public GameState()
		{
			game = GameController.instance;
			updateMethod = GetType().GetMethod("Update", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
		}

		public virtual void Initialize()
		{
		}

		public virtual void Destroy()
		{
			StopAllCoroutines();
		}

		protected Coroutine StartCoroutine(IEnumerator routine)
		{
			coroutines.Add(routine);
			return game.StartCoroutine(routine);
		}

		protected void StopCoroutine(IEnumerator routine)
		{
			if (routine == null) return;
			coroutines.Remove(routine);
			game.StopCoroutine(routine);
		}

		public void StopAllCoroutines()
		{
			foreach (IEnumerator routine in coroutines)
			{
				game.StopCoroutine(routine);
			}
			coroutines.Clear();
		}

		internal void RunUpdate()
		{
			if (updateMethod == null) return;
			try
			{
				updateMethod.Invoke(this, null);
			}
			catch (TargetInvocationException e)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		public override string ToString()
		{
			return GetType().Name;
		}
	}
}
