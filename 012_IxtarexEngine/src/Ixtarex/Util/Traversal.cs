/*
 * Static helpers that walk a forest of nodes in pre-order, either depth-first or breadth-first,
 * and yield one selected value per node. Every public overload funnels into one of four core
 * methods. The _Collection variants take children from ITraversable<TNode>.Children and yield the
 * node itself, the _NonGeneric variants do the same for ITraversable, and overloads without a
 * predicate pass null, which keeps every node. The linear pair constructs a
 * DFLT_PreOrder_Enumerable, while the recursive pair walks the whole forest during the call and
 * chains the results with Combo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Util
{
	public class Traversal
	{
		#region Linear traversal #################################################

		#region Depth-first linear traversal ---------------------------

		#region Pre-order DFLT

		public static IEnumerable<ITraversable<TNode>> DFLT_PreOrder_Collection<TNode> (
				IEnumerable<TNode> nodes)
			where TNode : ITraversable<TNode>
		{
			return DFLT_PreOrder_Collection(nodes, null);
		}

		public static IEnumerable<ITraversable<TNode>> DFLT_PreOrder_Collection<TNode> (
				IEnumerable<TNode> nodes,
				Func<TNode, bool> predicate)
			where TNode : ITraversable<TNode>
		{
			// Example: for a node type whose Children lists its child nodes, the selector node =>
			// node yields each visited node upcast to ITraversable<TNode>.
			return DFLT_PreOrder<TNode, ITraversable<TNode>>(
					nodes,
					node => node.Children,
					predicate,
					node => node
				);
		}

		public static IEnumerable<ITraversable> DFLT_PreOrder_NonGeneric (
				IEnumerable<ITraversable> nodes)
		{
			return DFLT_PreOrder_NonGeneric(nodes, null);
		}

		public static IEnumerable<ITraversable> DFLT_PreOrder_NonGeneric (
				IEnumerable<ITraversable> nodes,
				Func<ITraversable, bool> predicate)
		{
			return DFLT_PreOrder<ITraversable, ITraversable>(
					nodes,
					node => node.Children,
					predicate,
					node => node
				);
		}

		public static IEnumerable<TResult> DFLT_PreOrder<TNode, TResult> (
				IEnumerable<TNode> nodes,
				Func<TNode, IEnumerable<TNode>> children,
				Func<TNode, TResult> selector)
		{
			return DFLT_PreOrder(
					nodes,
					children,
					null,
					selector
				);
		}

		public static IEnumerable<TResult> DFLT_PreOrder<TNode, TResult> (
				IEnumerable<TNode> nodes,
				Func<TNode, IEnumerable<TNode>> children,
				Func<TNode, bool> predicate,
				Func<TNode, TResult> selector)
		{
			return new DFLT_PreOrder_Enumerable<TNode, TResult> (
					nodes,
					children,
					predicate,
					selector,
					false
				);
		}

		#endregion

		#endregion

		#region Breadth-first linear traversal -------------------------

		#region Pre-order BFLT

		public static IEnumerable<ITraversable<TNode>> BFLT_PreOrder_Collection<TNode> (
				IEnumerable<TNode> nodes)
			where TNode : ITraversable<TNode>
		{
			return BFLT_PreOrder_Collection(nodes, null);
		}

		public static IEnumerable<ITraversable<TNode>> BFLT_PreOrder_Collection<TNode> (
				IEnumerable<TNode> nodes,
				Func<TNode, bool> predicate)
			where TNode : ITraversable<TNode>
		{
			return BFLT_PreOrder<TNode, ITraversable<TNode>>(
					nodes,
					node => node.Children,
					predicate,
					node => node
				);
		}

		public static IEnumerable<ITraversable> BFLT_PreOrder_NonGeneric (
				IEnumerable<ITraversable> nodes)
		{
			return BFLT_PreOrder_NonGeneric(nodes, null);
		}

		public static IEnumerable<ITraversable> BFLT_PreOrder_NonGeneric (
				IEnumerable<ITraversable> nodes,
				Func<ITraversable, bool> predicate)
		{
			return BFLT_PreOrder<ITraversable, ITraversable>(
					nodes,
					node => node.Children,
					predicate,
					node => node
				);
		}

		public static IEnumerable<TResult> BFLT_PreOrder<TNode, TResult> (
				IEnumerable<TNode> nodes,
				Func<TNode, IEnumerable<TNode>> children,
				Func<TNode, TResult> selector)
		{
			return BFLT_PreOrder(
					nodes,
					children,
					null,
					selector
				);
		}

		public static IEnumerable<TResult> BFLT_PreOrder<TNode, TResult> (
				IEnumerable<TNode> nodes,
				Func<TNode, IEnumerable<TNode>> children,
				Func<TNode, bool> predicate,
				Func<TNode, TResult> selector)
		{
			// Uses the same enumerable type as DFLT_PreOrder; the only difference is that it
			// passes true instead of false as the last argument.
			return new DFLT_PreOrder_Enumerable<TNode, TResult> (
					nodes,
					children,
					predicate,
					selector,
					true
				);
		}

		#endregion

		#endregion

		#endregion

		#region Recursive traversal ##############################################

		#region Depth-first recursive traversal -------------------------

		#region Pre-order DFRT

		public static IEnumerable<ITraversable<TNode>> DFRT_PreOrder_Collection<TNode> (
				IEnumerable<TNode> nodes)
			where TNode : ITraversable<TNode>
		{
			return DFRT_PreOrder_Collection(nodes, null);
		}

		public static IEnumerable<ITraversable<TNode>> DFRT_PreOrder_Collection<TNode> (
				IEnumerable<TNode> nodes,
				Func<TNode, bool> predicate)
			where TNode : ITraversable<TNode>
		{
			return DFRT_PreOrder<TNode, ITraversable<TNode>>(
					nodes,
					node => node.Children,
					predicate,
					node => node
				);
		}

		public static IEnumerable<ITraversable> DFRT_PreOrder_NonGeneric (
				IEnumerable<ITraversable> nodes)
		{
			return DFRT_PreOrder_NonGeneric(nodes, null);
		}

		public static IEnumerable<ITraversable> DFRT_PreOrder_NonGeneric (
				IEnumerable<ITraversable> nodes,
				Func<ITraversable, bool> predicate)
		{
			return DFRT_PreOrder<ITraversable, ITraversable>(
					nodes,
					node => node.Children,
					predicate,
					node => node
				);
		}

		public static IEnumerable<TResult> DFRT_PreOrder<TNode, TResult> (
				IEnumerable<TNode> nodes,
				Func<TNode, IEnumerable<TNode>> children,
				Func<TNode, TResult> selector)
		{
			return DFRT_PreOrder(
					nodes,
					children,
					null,
					selector
				);
		}

		/// <summary>
		/// Walks depth-first during the call: the first node, then its whole subtree, then the
		/// remaining siblings through recursion on Skip(1). Example: A has children B and C, B has
		/// child D and C has child E; the result is A, B, D, C, E. The selector and the children
		/// function run for every node before this returns.
		/// </summary>
		public static IEnumerable<TResult> DFRT_PreOrder<TNode, TResult> (
				IEnumerable<TNode> nodes,
				Func<TNode, IEnumerable<TNode>> children,
				Func<TNode, bool> predicate,
				Func<TNode, TResult> selector)
		{
			// Starts null and stays null when nodes is null or empty, so callers get null rather
			// than an empty sequence.
			IEnumerable<TResult> results = null;

			// nodes is enumerated several times (Any, First, Skip, Count), so it must give the
			// same items on each pass.
			if(nodes != null && nodes.Any())
			{
				TNode item = nodes.First();

				if(predicate == null || predicate(item))
				{
					// The node's own value goes in before any descendant's value, which is what
					// makes the order pre-order.
					results = results.Combo(selector(item));
				}

				// Children are fetched whether or not the predicate accepted the node, so the
				// descendants of a rejected node are still visited and can be yielded.
				IEnumerable<TNode> itemChildren = children(item);

				if(itemChildren != null)
				{
					results = results.Combo(DFRT_PreOrder(
							itemChildren, children, predicate, selector
						));
				}
				// Recurses once for each remaining sibling, with one more Skip wrapper each time.
				IEnumerable<TNode> newSplit = nodes.Skip(1);
				if(newSplit.Count() > 0)
				{
					results = results.Combo(DFRT_PreOrder(
							newSplit, children, predicate, selector
						));
				}
			}

			return results;
		}

		#endregion

		#endregion

		#region Breadth-first recursive traversal ----------------------

		#region Pre-order BFRT

		public static IEnumerable<ITraversable<TNode>> BFRT_PreOrder_Collection<TNode> (
				IEnumerable<TNode> nodes)
			where TNode : ITraversable<TNode>
		{
			return BFRT_PreOrder_Collection(nodes, null);
		}

		public static IEnumerable<ITraversable<TNode>> BFRT_PreOrder_Collection<TNode> (
				IEnumerable<TNode> nodes,
				Func<TNode, bool> predicate)
			where TNode : ITraversable<TNode>
		{
			return BFRT_PreOrder<TNode, ITraversable<TNode>>(
					nodes,
					node => node.Children,
					predicate,
					node => node
				);
		}

		public static IEnumerable<ITraversable> BFRT_PreOrder_NonGeneric (
				IEnumerable<ITraversable> nodes)
		{
			return BFRT_PreOrder_NonGeneric(nodes, null);
		}

		public static IEnumerable<ITraversable> BFRT_PreOrder_NonGeneric (
				IEnumerable<ITraversable> nodes,
				Func<ITraversable, bool> predicate)
		{
			return BFRT_PreOrder<ITraversable, ITraversable>(
					nodes,
					node => node.Children,
					predicate,
					node => node
				);
		}

		public static IEnumerable<TResult> BFRT_PreOrder<TNode, TResult> (
				IEnumerable<TNode> nodes,
				Func<TNode, IEnumerable<TNode>> children,
				Func<TNode, TResult> selector)
		{
			return BFRT_PreOrder(
					nodes,
					children,
					null,
					selector
				);
		}

		/// <summary>
		/// Yields the nodes level by level: the node, its remaining siblings, then their children in
		/// turn. Example: A has children B and C, B has child D and C has child E; the result is
		/// A, B, C, D, E. Returns null when nodes is null or empty. As in DFRT_PreOrder, the
		/// predicate filters only what is yielded.
		/// </summary>
		public static IEnumerable<TResult> BFRT_PreOrder<TNode, TResult> (
				IEnumerable<TNode> nodes,
				Func<TNode, IEnumerable<TNode>> children,
				Func<TNode, bool> predicate,
				Func<TNode, TResult> selector)
		{
			IEnumerable<TResult> results = null;

			if(nodes != null && nodes.Any())
			{
				TNode item = nodes.First();
				// Queue of nodes still to visit: the siblings after item, to which item's children
				// are appended below.
				IEnumerable<TNode> newSplit = nodes.Skip(1);

				if(predicate == null || predicate(item))
				{
					results = results.Combo(selector(item));
				}

				// The node's children are queued behind the remaining siblings, so a level is
				// yielded whole before the next one. A null child collection is a leaf.
				newSplit = newSplit.Combo(children(item));

				// Recursion stops when the queue is empty. Each call takes one node off the front
				// of the queue, so the recursion depth equals the number of nodes reached.
				if(newSplit.Count() > 0)
				{
					results = results.Combo(BFRT_PreOrder(
							newSplit, children, predicate, selector
						));
				}
			}

			return results;
		}

		#endregion

		#endregion

		#endregion
	}
}
