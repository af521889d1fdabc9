using System;
using System.Collections;
using System.Collections.Generic;

namespace Ixtarex.Util
{
	/// <summary>
	/// Traversal's linear (non-recursive) pre-order walk over trees: depth-first with a stack, or
	/// breadth-first (level by level) with a queue. The predicate decides only whether a node is
	/// yielded; the children of a rejected node are still walked. A null child collection is a
	/// leaf. Each enumeration walks the nodes anew.
	/// </summary>
	public class DFLT_PreOrder_Enumerable<TNode, TResult> : IEnumerable<TResult>
	{
		readonly IEnumerable<TNode> nodes;
		readonly Func<TNode, IEnumerable<TNode>> children;
		readonly Func<TNode, bool> predicate;
		readonly Func<TNode, TResult> selector;
		readonly bool breadthFirst;

		public DFLT_PreOrder_Enumerable(IEnumerable<TNode> nodes, Func<TNode, IEnumerable<TNode>> children,
			Func<TNode, bool> predicate, Func<TNode, TResult> selector, bool breadthFirst)
		{
			this.nodes = nodes;
			this.children = children;
			this.predicate = predicate;
			this.selector = selector;
			this.breadthFirst = breadthFirst;
		}

		public IEnumerator<TResult> GetEnumerator()
		{
			if (nodes == null)
				yield break;
			// Depth-first keeps a stack of sibling enumerators, so a node's subtree comes before
			// its next sibling; breadth-first queues the children behind the nodes already seen.
			if (breadthFirst)
			{
				Queue<TNode> queue = new Queue<TNode>(nodes);
				while (queue.Count > 0)
				{
					TNode node = queue.Dequeue();
					if (predicate == null || predicate(node))
						yield return selector(node);
					IEnumerable<TNode> nodeChildren = children(node);
					if (nodeChildren != null)
						foreach (TNode child in nodeChildren)
							queue.Enqueue(child);
				}
				yield break;
			}
			Stack<IEnumerator<TNode>> stack = new Stack<IEnumerator<TNode>>();
			stack.Push(nodes.GetEnumerator());
			while (stack.Count > 0)
			{
				IEnumerator<TNode> siblings = stack.Peek();
				if (!siblings.MoveNext())
				{
					stack.Pop().Dispose();
					continue;
				}
				TNode node = siblings.Current;
				if (predicate == null || predicate(node))
					yield return selector(node);
				IEnumerable<TNode> nodeChildren = children(node);
				if (nodeChildren != null)
					stack.Push(nodeChildren.GetEnumerator());
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
