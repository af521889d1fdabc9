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
		}

		// implementation of Block contract
		public Connection InConnection { get; private set; }
		public Connection OutConnection { get; private set; }
		/// <summary>
		/// Marks the block finished immediately, whatever the input or context.
		/// </summary>
		public override void Run(Connection input, IScriptContext context, RunResult result)
		{
			result.finished = true;
		}
	}
}
