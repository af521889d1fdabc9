#define NOT_PLAYING

namespace Ixtarex.Sequences
{
	/// <summary>
	/// Shares the display name "Success" with the leaf block, and only the category tells them
	/// apart.
	/// </summary>
	[SequenceBlock("Success", "Behaviour Tree/Decorator")]
	public class SuccessDecoratorBlock : FlowBlock
	{
		Connection inConnection;
		Connection outConnection;

		// constructors
		public SuccessDecoratorBlock()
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
