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
