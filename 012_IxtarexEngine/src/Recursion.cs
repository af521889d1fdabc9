namespace Ixtarex.Engine
{
	/// <summary>
	/// The order of a walk over a tree of game objects: each object before its children
	/// (PreOrder) or after them (PostOrder).
	/// </summary>
	public enum Recursion
	{
		PreOrder,
		PostOrder,
	}
}
