namespace Ixtarex.Engine
{
	/// <summary>
	/// When a world creates a component system: Required (the default) when the first component
	/// whose type names it with [RequiredSystem] joins the world; Always and AlwaysCreate with the
	/// world itself, and ByPage with the world's page, its level content. The other modes name
	/// occasions the world does not create systems on.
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
