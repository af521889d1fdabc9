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
}
