namespace Ixtarex.Sequences.Blocks.Internal
{
	/// <summary>
	/// A block that gets a variable's value by its name.
	/// </summary>
	[SequenceBlock("Get variable", "Value")]
	public class GettingBlock : ValueBlock
	{
		public string variableName;
	}
}
