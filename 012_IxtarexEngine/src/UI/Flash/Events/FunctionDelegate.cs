namespace Ixtarex.Engine.UI.Flash.Events
{
	/// <summary>
	/// A handler an EventDispatcher delivers an event to.
	/// </summary>
	public delegate void FunctionDelegate(object sender, Event e);
}
