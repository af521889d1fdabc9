#define NOT_PLAYING

namespace Ixtarex.Sequences
{
	/// <summary>
	/// Shares the display name "Failure" with the leaf block, and only the category tells them
	/// apart.
	/// </summary>
	[SequenceBlock("Failure", "Behaviour Tree/Decorator")]
	public class FailureDecoratorBlock : FlowBlock
	{
		Connection inConnection;
		Connection outConnection;

		// constructors
		public FailureDecoratorBlock()
		{
			InConnection = AddConnection("In", ConnectionType.EventIn);
			OutConnection = AddConnection("Out", ConnectionType.EventOut);
		}

		// implementation of Block contract
		public Connection InConnection { get; private set; }
		public Connection OutConnection { get; private set; }

		/// <summary>
		/// Runs the block linked to its output, and fails whatever its result.
		/// </summary>
		public override void Run(Connection input, IScriptContext context, RunResult result)
		{
			RunChildren(input, result, child => BehaviorTreeFlowResult.Failure);
		}
	}
}
