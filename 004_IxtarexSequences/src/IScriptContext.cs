using System.Collections.Generic;

namespace Ixtarex.Sequences
{
	/// <summary>
	/// What a running block sees: the variables of each scope, the frame time, and the stack of
	/// sub state machines it runs in.
	/// </summary>
	public interface IScriptContext
	{
		void InitVariable(string name, object value, VariableContext context = VariableContext.Sequence);

		void SetVariable(string name, object value, VariableContext context = VariableContext.Sequence);

		object GetVariable(string name, VariableContext context = VariableContext.Sequence);

		/// <summary>
		/// Stores a value under a name in the sequence scope, declaring it if needed.
		/// </summary>
		void SetValue(string name, object value);

		void SetPublicConnectionValue(Connection connection, object value);

		float DeltaTime { get; }

		IEnumerable<SubStateMachineBlock> SubStateMachineBlocksStack { get; }

		/// <summary>
		/// A block of the sequence raised an event: the flow goes on from the event's output.
		/// </summary>
		void scriptContext_EventTriggered(object sender, EventTriggeredEventArgs e);
	}
}
