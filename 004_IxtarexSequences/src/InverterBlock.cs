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
		}

		// implementation of Block contract
		public Connection InConnection { get; private set; }
		public Connection OutConnection { get; private set; }

		/// <summary>
		/// Finishes on the first call without touching input or context.
		/// </summary>
		public override void Run(Connection input, IScriptContext context, RunResult result)
		{
			result.finished = true;
		}
	}
}
