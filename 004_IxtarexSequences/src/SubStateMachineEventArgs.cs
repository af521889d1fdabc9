using System;

namespace Ixtarex.Sequences
{
	/// <summary>
	/// The sub state machine entered or left.
	/// </summary>
	public class SubStateMachineEventArgs : EventArgs
	{
		public SubStateMachineEventArgs(SubStateMachineBlock block)
		{
			this.Block = block;
		}

		public SubStateMachineBlock Block { get; private set; }
	}
}
