namespace Ixtarex.Sequences
{
	/// <summary>
	/// Event delegate for a block that triggers one of its outputs
	/// </summary>
	public delegate void EventTriggeredEventHandler(object sender, EventTriggeredEventArgs e);
}
