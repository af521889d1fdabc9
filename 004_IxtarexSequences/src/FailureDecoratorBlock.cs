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
