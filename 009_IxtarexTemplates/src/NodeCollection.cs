using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Templates
{
	public partial class NodeCollection : System.Collections.Generic.IEnumerable<TNode>, IEnumerable
	{
		public static readonly Enumerator EmptyEnumerator;
		/// <summary>
		/// Keyed by TName, so the collection holds at most one node per name.
		/// </summary>
		System.Collections.Generic.Dictionary<TName, TNode> nodes;
		
		public NodeCollection()
		{
			this.nodes = new System.Collections.Generic.Dictionary<TName, TNode>();
		}

		public int Count => nodes.Count;

		/// <summary>
		/// The child of that name, or null.
		/// </summary>
		public TNode this[TName name]
		{
			get
			{
				TNode node;
				return nodes.TryGetValue(name, out node) ? node : null;
			}
		}

		public bool Contains(TNode node)
		{
			TNode found;
			return node != null && nodes.TryGetValue(node.Name, out found) && found == node;
		}

		/// <summary>
		/// A node whose name is taken replaces the node of that name, in its place.
		/// </summary>
		public void Add(TNode node)
		{
			if (nodes.ContainsKey(node.Name))
			{
				var list = nodes.Values.ToList();
				list[list.IndexOf(nodes[node.Name])] = node;
				Rebuild(list);
			}
			else
				nodes.Add(node.Name, node);
		}

		public void Insert(int index, TNode node)
		{
			var list = nodes.Values.Where(n => n.Name != node.Name).ToList();
			list.Insert(Math.Min(index, list.Count), node);
			Rebuild(list);
		}

		public void Remove(TNode node)
		{
			if (Contains(node))
				Rebuild(nodes.Values.Where(n => n != node).ToList());
		}

		public int IndexOf(TNode node)
		{
			return nodes.Values.ToList().IndexOf(node);
		}

		public void Clear()
		{
			nodes.Clear();
		}

		public IEnumerable<TNode> GetNodes(TNameType type)
		{
			return nodes.Values.Where(n => n.Name.Type == type).ToList();
		}

		public void Reorder(Func<TNode, int> rule)
		{
			Rebuild(nodes.Values.OrderBy(rule).ToList());
		}

		public void Rename(TNode child, TName previousName, TName newName)
		{
			Rebuild(nodes.Values.ToList());
		}

		/// <summary>
		/// Takes in the other collection's nodes: a node whose name is here already is merged into
		/// it, any other is copied in under the parent.
		/// </summary>
		public void MergeWith(NodeCollection other, TNode parent)
		{
			foreach (var node in other.nodes.Values.ToList())
			{
				var existing = this[node.Name];
				if (existing != null && !(existing is TValue) && !(node is TValue))
					existing.MergeWith(node);
				else
					parent.Add(node.Copy());
			}
		}

		/// <summary>
		/// A dictionary that was only added to keeps the order of its adds, so changes of order
		/// refill it.
		/// </summary>
		void Rebuild(List<TNode> list)
		{
			nodes.Clear();
			foreach (var node in list)
				nodes[node.Name] = node;
		}

		public Enumerator GetEnumerator()
		{
			return new Enumerator(nodes.GetEnumerator());
		}

		IEnumerator<TNode> IEnumerable<TNode>.GetEnumerator()
		{
			return GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
		
		[Serializable]
		public partial struct Enumerator : IEnumerator<TNode>, System.Collections.IEnumerator, IDisposable
		{
			/// <summary>
			/// Held by value, so copying this Enumerator copies the iteration position.
			/// </summary>
			Dictionary<TName, TNode>.Enumerator e;
			
			internal Enumerator(Dictionary<TName, TNode>.Enumerator e)
			{
				this.e = e;
			}

			public TNode Current => e.Current.Value;

			object IEnumerator.Current => e.Current.Value;

			public bool MoveNext()
			{
				return e.MoveNext();
			}

			void IEnumerator.Reset()
			{
				((IEnumerator)e).Reset();
			}

			public void Dispose()
			{
				e.Dispose();
			}
		}
	}
}
