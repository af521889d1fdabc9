using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Sequences.Blocks
{
	/// <summary>
	/// A state that holds a state machine of its own.
	/// </summary>
	[SequenceBlock("State machine", "State")]
	public class StateMachineBlock : StateBlock
	{
		public List<StateBlock> NestedStates { get; } = new List<StateBlock>();

		public string SymbolicName { get; set; }

		public IEnumerable<State> getNestedStates()
		{
			return NestedStates.Cast<State>();
		}
	}
}
