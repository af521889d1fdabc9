using System.Collections.Generic;

namespace Ixtarex.Util
{
	/// <summary>
	/// A node of a tree that Traversal walks: its children, in order.
	/// </summary>
	public interface ITraversable<TNode>
	{
		IEnumerable<TNode> Children { get; }
	}

	/// <summary>
	/// A node of a tree whose children are of any node type: the form Traversal's non-generic
	/// walks take.
	/// </summary>
	public interface ITraversable
	{
		IEnumerable<ITraversable> Children { get; }
	}
}
