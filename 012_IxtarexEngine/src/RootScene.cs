namespace Ixtarex.Engine
{
	/// <summary>
	/// Marks the root object of a scene; objects made at run time are put under it.
	/// </summary>
	public class RootScene : Component
	{
	}
}
