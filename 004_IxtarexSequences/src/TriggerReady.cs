namespace Ixtarex.Sequences
{
	/// <summary>
	/// The value type of a flow property: it carries no data, only the flow.
	/// </summary>
	public class TriggerReady
	{
	}
}
