#define NOT_PLAYING

namespace Ixtarex.Sequences
{
	/// <summary>
	/// Registered as a decorator under the "Behaviour Tree/Decorator" category.
	/// </summary>
	[SequenceBlock("Inverter", "Behaviour Tree/Decorator")]
	public class InverterBlock : FlowBlock
	{
		Connection inConnection;
		Connection outConnection;

		// constructors
		public InverterBlock()
		{
			InConnection = AddConnection("In", ConnectionType.EventIn);
			OutConnection = AddConnection("Out", ConnectionType.EventOut);
		}

		// implementation of Block contract
		public Connection InConnection { get; private set; }
		public Connection OutConnection { get; private set; }

		/// <summary>
		/// Runs the block linked to its output: success becomes failure, and failure success.
		/// </summary>
		public override void Run(Connection input, IScriptContext context, RunResult result)
		{
			RunChildren(input, result, child => child == BehaviorTreeFlowResult.Success ? BehaviorTreeFlowResult.Failure : child == BehaviorTreeFlowResult.Failure ? BehaviorTreeFlowResult.Success : child);
		}
	}
}
