namespace Ixtarex.Engine
{
	/// <summary>
	/// When a world creates a component system: Required (the default) whenever a component it
	/// serves needs it; the other modes name the occasions the game's systems are created on.
	/// </summary>
	public enum ComponentSystemCreationMode
	{
		Required,
		Always,
		AlwaysCreate,
		Automatic,
		ByPage,
		Game,
		WithGameObject,
	}
}
