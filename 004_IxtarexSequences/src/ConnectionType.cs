namespace Ixtarex.Sequences
{
	/// <summary>
	/// The kind of a block connection: a value (Data), the flow coming in or going out, or the inputs
	/// a fiber enters a block or a macro through.
	/// </summary>
	public enum ConnectionType
	{
		Data,
		EventIn,
		EventOut,
		Input = EventIn,
		MacroInput,
	}
}
