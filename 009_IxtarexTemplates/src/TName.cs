using System;
using System.Collections.Generic;

namespace Ixtarex.Templates
{
	public partial struct TName : IEquatable<TName>
	{
		TNameType type;
		internal string name;
		
		public TName(string name, TNameType type)
		{
			this.name = name;
			this.type = type;
		}
		
		public static TName Empty
		{
			get
			{
				// Empty has a null name typed as Integer, not an empty string.
				TNameType type = TNameType.Integer;
				return new TName(null, type);
			}
		}
		
		public string Name
		{
			get
			{
				return this.name;
			}
		}
		
		public TNameType Type
		{
			get
			{
				return this.type;
			}
		}

		/// <summary>
		/// A name built from a node storage kind: indexes are Integer names, tags are Tag names,
		/// every other kind is a Property name.
		/// </summary>
		public TName(string name, TNode.NodeStorage storage) : this(name, storage == TNode.NodeStorage.Index ? TNameType.Integer : storage == TNode.NodeStorage.Tag ? TNameType.Tag : TNameType.Property)
		{
		}

		/// <summary>
		/// Compares names by their text alone, whatever their name type.
		/// </summary>
		public static IEqualityComparer<TName> Comparer { get; } = new NameComparer();

		internal TNameType nameType
		{
			get
			{
				return this.type;
			}
		}

		public string Value
		{
			get
			{
				return this.name;
			}
		}

		public string String
		{
			get
			{
				return this.name;
			}
		}

		public string NodeName
		{
			get
			{
				return this.name;
			}
		}

		/// <summary>
		/// Removes the child of this name from the node, if it has one.
		/// </summary>
		public void RemoveFrom(TNode node)
		{
			var child = node?.TryGet(this);
			if (child != null)
				node.RemoveNode(child);
		}

		public bool Equals(TName other)
		{
			return this.type == other.type && string.Equals(this.name, other.name, StringComparison.Ordinal);
		}

		public override bool Equals(object obj)
		{
			return obj is TName && this.Equals((TName)obj);
		}

		public override int GetHashCode()
		{
			return (this.name == null ? 0 : this.name.GetHashCode()) ^ (int)this.type;
		}

		public override string ToString()
		{
			return this.type == TNameType.Tag ? "@" + this.name : this.name;
		}

		public static bool operator ==(TName a, TName b)
		{
			return a.Equals(b);
		}

		public static bool operator !=(TName a, TName b)
		{
			return !a.Equals(b);
		}

		public static implicit operator TName(string name)
		{
			return new TName(name, TNameType.Property);
		}

		/// <summary>
		/// A node's name.
		/// </summary>
		public static explicit operator TName(TNode node)
		{
			return node == null ? TName.Empty : node.Name;
		}

		/// <summary>
		/// A name stands for a fresh node of that name where a node is wanted.
		/// </summary>
		public static implicit operator TNode(TName name)
		{
			return new TObject(name);
		}

		class NameComparer : IEqualityComparer<TName>
		{
			public bool Equals(TName a, TName b)
			{
				return string.Equals(a.name, b.name, StringComparison.Ordinal);
			}

			public int GetHashCode(TName name)
			{
				return name.name == null ? 0 : name.name.GetHashCode();
			}
		}
	}
}
