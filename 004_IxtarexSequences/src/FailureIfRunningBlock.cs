#define NOT_PLAYING

namespace Ixtarex.Sequences
{
	/// <summary>
	/// Listed as a decorator, alongside Failure, Success, Inverter and TimeRetention.
	/// </summary>
	[SequenceBlock("FailureIfRunning", "Behaviour Tree/Decorator")]
	public class FailureIfRunningBlock : FlowBlock
	{
		Connection inConnection;
		Connection outConnection;

		// constructors
		public FailureIfRunningBlock()
		{
			InConnection = AddConnection("In", ConnectionType.EventIn);
			OutConnection = AddConnection("Out", ConnectionType.EventOut);
		}

		// implementation of Block contract
		public Connection InConnection { get; private set; }
		public Connection OutConnection { get; private set; }
		/// <summary>
		/// Runs the block linked to its output: running counts as failure.
		/// </summary>
		public override void Run(Connection input, IScriptContext context, RunResult result)
		{
			RunChildren(input, result, child => child == BehaviorTreeFlowResult.Running ? BehaviorTreeFlowResult.Failure : child);
		}
	}
}
