namespace Ixtarex.Sequences
{
	[SequenceBlock("Foreach", "Action")]
	public class ForeachBlock : ActionBlock
	{
		Connection inConnection;
		Connection outConnection;
		Connection parameterConnection;
		Connection foreachConnection;
		Connection objectConnection;

		// constructors
		public ForeachBlock()
		{
		}

		public override void Init(IScriptContext context)
		{
			// Keeps the ActionBlock initialisation before any setup of its own.
			base.Init(context);
		}

		public event EventTriggeredEventHandler EventTriggered;

		/// <summary>
		/// Finishes on the first call without touching input or context.
		/// </summary>
		public override void Run(Connection input, IScriptContext context, RunResult result)
		{
			result.finished = true;
		}
	}
}
