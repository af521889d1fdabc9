namespace Ixtarex.Sequences
{
	/// <summary>
	/// A state machine whose states are names: changing the state raises ChangingState, ExitState
	/// (old state), EnterState and PostEnterState (new state).
	/// </summary>
	public class StateMachine : IStateMachine
	{
		public StateMachine(object owner)
		{
			this.Owner = owner;
		}

		public event StateChangedDelegate EnterState;

		public event StateChangedDelegate PostEnterState;

		public event StateChangedDelegate ChangingState;

		public event StateChangedDelegate ExitState;

		public string State { get; private set; }

		public object Owner { get; private set; }

		public void ChangeState(string newState)
		{
			if (newState == State)
				return;
			var args = new StateChangedEventArgs(State, newState);
			ChangingState?.Invoke(this, args);
			if (State != null)
				ExitState?.Invoke(this, args);
			State = newState;
			EnterState?.Invoke(this, args);
			PostEnterState?.Invoke(this, args);
		}
	}
}
