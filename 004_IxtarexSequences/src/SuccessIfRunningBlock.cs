#define NOT_PLAYING

namespace Ixtarex.Sequences
{
	/// <summary>
	/// Listed as a decorator, alongside SuccessDecorator and FailureIfRunning.
	/// </summary>
	[SequenceBlock("SuccessIfRunning", "Behaviour Tree/Decorator")]
	public class SuccessIfRunningBlock : FlowBlock
	{
		Connection inConnection;
		Connection outConnection;

		// constructors
		public SuccessIfRunningBlock()
		{
			InConnection = AddConnection("In", ConnectionType.EventIn);
			OutConnection = AddConnection("Out", ConnectionType.EventOut);
		}

		// implementation of Block contract
		public Connection InConnection { get; private set; }
		public Connection OutConnection { get; private set; }
		/// <summary>
		/// Runs the block linked to its output: running counts as success.
		/// </summary>
		public override void Run(Connection input, IScriptContext context, RunResult result)
		{
			RunChildren(input, result, child => child == BehaviorTreeFlowResult.Running ? BehaviorTreeFlowResult.Success : child);
		}
	}
}
