using System;
using System.Reflection;

namespace Ixtarex.Aspects
{
	/// <summary>
	/// The key of a fast-access map: a member's token (the hash of its name) and a level.
	/// The generated maps write the two numbers in either order (<c>new FastTokenKey(level, token)</c>
	/// beside <c>new FastTokenKey(token, level)</c>), so two keys are equal when they hold the same
	/// pair in either order. A key made from a name also keeps the name, so that a value can be set
	/// by reflection when a class has no case of its own for it.
	/// </summary>
	public struct FastTokenKey : IEquatable<FastTokenKey>
	{
		/// <summary>
		/// The levels the generated UI maps use.
		/// </summary>
		public enum LevelType
		{
			Level0,
			Level1,
			Level2,
			Level3,
		}

		public int token;
		public int level;
		private readonly string name;

		/// <summary>
		/// The member's name, or null for a key made from numbers alone.
		/// </summary>
		public string Name
		{
			get { return name; }
		}

		public FastTokenKey(int level, int token)
		{
			this.level = level;
			this.token = token;
			this.name = null;
		}

		/// <summary>
		/// A token computed beforehand, with the name it stands for.
		/// </summary>
		public FastTokenKey(int token, string name)
		{
			this.level = 0;
			this.token = token;
			this.name = name;
		}

		public FastTokenKey(string name) : this(name, 0)
		{
		}

		public FastTokenKey(string name, int level)
		{
			this.level = level;
			this.token = ComputeToken(name);
			this.name = name;
		}

		/// <summary>
		/// The type names the member's type; the key is the name's.
		/// </summary>
		public FastTokenKey(string name, string typeName) : this(name, 0)
		{
		}

		/// <summary>
		/// The type is the class that declares the member; the key is the name's.
		/// </summary>
		public FastTokenKey(string name, int level, Type declaringType) : this(name, level)
		{
		}

		public FastTokenKey(PropertyInfo property, Type valueType) : this(property.Name, 0)
		{
		}

		/// <summary>
		/// The flags tell whether the member is static and whether its type is one of the
		/// program's own; the key is the name's at the given level.
		/// </summary>
		public FastTokenKey(LevelType level, string name, bool isStatic, bool isCustomType) : this(name, (int)level)
		{
		}

		/// <summary>
		/// A key in a namespace of keys (<see cref="FastTokenKeyNamespace"/>), so that the same name
		/// in two namespaces gives two tokens.
		/// </summary>
		public FastTokenKey(byte keyNamespace, string name, int level) : this(keyNamespace + ";" + name, level)
		{
		}

		/// <summary>
		/// The key of a member name at a level.
		/// </summary>
		public static FastTokenKey Compute(string name, int level)
		{
			return new FastTokenKey(name, level);
		}

		/// <summary>
		/// The key of a member name at level 0.
		/// </summary>
		public static FastTokenKey CreateTokenKey(string name)
		{
			return new FastTokenKey(name, 0);
		}

		/// <summary>
		/// The token of a name: its 32-bit FNV-1a hash, the same in every run.
		/// </summary>
		private static int ComputeToken(string name)
		{
			unchecked
			{
				uint hash = 2166136261;
				foreach (char c in name)
				{
					hash ^= c;
					hash *= 16777619;
				}
				return (int)hash;
			}
		}

		public bool Equals(FastTokenKey other)
		{
			return (token == other.token && level == other.level) || (token == other.level && level == other.token);
		}

		public override bool Equals(object obj)
		{
			return obj is FastTokenKey && Equals((FastTokenKey)obj);
		}

		public override int GetHashCode()
		{
			return token ^ level;
		}

		public override string ToString()
		{
			return (name ?? token.ToString()) + "@" + level;
		}
	}
}
