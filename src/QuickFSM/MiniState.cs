namespace QuickFSM
{
	/// <summary>
	/// One state of a MiniStateMachine. The machine sets machine and args, then calls Initialize
	/// when the state is entered, Update every frame while it is current, and Exit when it is left.
	/// </summary>
	public class MiniState
	{
		public MiniStateMachine machine;
		/// <summary>The arguments given to SwitchState, e.g. the owner behaviour as args[0].</summary>
		public object[] args;

		public virtual void Initialize()
		{
		}

		public virtual void Update()
		{
		}

		public virtual void Exit()
		{
		}
	}
}
