namespace Ixtarex.Sequences.Blocks
{
	/// <summary>
	/// Gathers the variable getters its inputs are linked to, and hands their values on through one
	/// port.
	/// </summary>
	[SequenceBlock("Collector", "Value")]
	public class CollectorBlock : ValueBlock
	{
		public SequenceProperty GetVariablePort { get; } = new SequenceProperty { Name = "GetVariable" };
	}
}
