namespace Ixtarex.Engine
{
	/// <summary>
	/// The engine's events on a component, as Component.EventsTable calls them, and the exception
	/// that an update raised.
	/// </summary>
	public enum ComponentEventType
	{
		Create,
		Start,
		PostStart,
		Activate,
		Deactivate,
		Update,
		EditorUpdate,
		ConstantUpdate,
		PhysicsUpdate,
		PostUpdate,
		BeforeRender,
		Render,
		PostRender,
		BeginRenderLayer,
		EndRenderLayer,
		Stop,
		Destroy,
		ExceptionOnUpdate,
	}
}
