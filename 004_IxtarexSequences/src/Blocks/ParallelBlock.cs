using System.Collections.Generic;

namespace Ixtarex.Sequences.Blocks
{
	/// <summary>
	/// Starts the flow at each of its outputs at once.
	/// </summary>
	[SequenceBlock("Parallel", "Action")]
	public class ParallelBlock : ActionBlock
	{
		public List<SequenceProperty> OutputLinksList { get; } = new List<SequenceProperty>();

		public override void Init()
		{
			AddConnection("In", ConnectionType.EventIn);
		}

		/// <summary>
		/// Each output property has its output connection, Out1 to OutN.
		/// </summary>
		public override void Init(IScriptContext context)
		{
			for (var index = 0; index < OutputLinksList.Count; index++)
				OutputLinksList[index].Connection = OutputLinksList[index].Connection ?? AddConnection("Out" + (index + 1), ConnectionType.EventOut);
		}

		/// <summary>
		/// Each output starts a flow of its own, all at the next step.
		/// </summary>
		public override void Run(Connection input, IScriptContext context, RunResult result)
		{
			foreach (var output in OutputLinksList)
				context.scriptContext_EventTriggered(this, new EventTriggeredEventArgs(output.Connection, null, null));
		}
	}
}
