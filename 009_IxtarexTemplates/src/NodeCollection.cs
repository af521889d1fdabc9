using System;
using System.Collections;
using System.Collections.Generic;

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
		}
	}
}
