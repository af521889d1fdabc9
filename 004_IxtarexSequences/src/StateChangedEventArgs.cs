using System;

namespace Ixtarex.Sequences
{
	/// <summary>
	/// The state left and the state entered.
	/// </summary>
	public class StateChangedEventArgs : EventArgs
	{
		public StateChangedEventArgs(string previousState, string newState)
		{
			this.PreviousState = previousState;
			this.NewState = newState;
		}

		public string PreviousState { get; private set; }

		public string NewState { get; private set; }
	}
}
