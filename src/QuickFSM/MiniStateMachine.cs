using UnityEngine;

namespace QuickFSM
{
	/// <summary>
	/// A component holding one current MiniState: SwitchState exits the current state and enters a
	/// new one, and the current state is updated with this component's Update.
	/// </summary>
	public class MiniStateMachine : MonoBehaviour
	{
		protected MiniState currentState;

		/// <summary>
		/// Exits the current state, then creates T, hands it the arguments and initializes it.
		/// </summary>
		public T SwitchState<T>(params object[] args) where T : MiniState, new()
		{
			if (currentState != null)
			{
				currentState.Exit();
			}
			T state = new T();
			state.machine = this;
			state.args = args;
			currentState = state;
			state.Initialize();
			return state;
		}

		public MiniState GetCurrentState()
		{
			return currentState;
		}

		/// <summary>
		/// The current state as T, or null when the current state is not a T.
		/// </summary>
		public T GetCurrentState<T>() where T : MiniState
		{
			return currentState as T;
		}

		void Update()
		{
			if (currentState != null)
			{
				currentState.Update();
			}
		}
	}
}
