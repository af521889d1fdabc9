namespace Ixtarex.Sequences
{
	/// <summary>
	/// The event that moves a state machine from one state to the next.
	/// </summary>
	public class StateChangeEvent
	{
		public StateChangeEvent(string eventName)
		{
			this.EventName = eventName;
		}

		public string EventName { get; private set; }
	}
}
