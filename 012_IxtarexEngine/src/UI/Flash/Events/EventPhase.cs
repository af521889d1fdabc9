namespace Ixtarex.Engine.UI.Flash.Events
{
	/// <summary>
	/// Where an event stands on its way: on the object it was dispatched to, or bubbling up through
	/// that object's parents.
	/// </summary>
	public enum EventPhase
	{
		CAPTURING_PHASE,
		AT_TARGET,
		BUBBLING_PHASE,
	}
}
