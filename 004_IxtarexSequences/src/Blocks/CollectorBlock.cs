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

		public override BlockCategory Category => BlockCategory.Collector;

		/// <summary>
		/// Makes the port.
		/// </summary>
		public override void Init()
		{
			AddConnection(new Data(GetVariablePort.Name, this, GetVariablePort, typeof(object)));
		}
	}
}
