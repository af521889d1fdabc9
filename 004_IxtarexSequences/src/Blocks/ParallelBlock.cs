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
	}
}
