namespace Ixtarex.Engine
{
	/// <summary>
	/// A component that occupies a bounded region of the scene; visibility culling gathers these
	/// from a game object's components and keeps the active ones.
	/// </summary>
	public interface IBounded
	{
		bool Active { get; }
	}
}
