using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	/// <summary>
	/// This is a struct, so reading it through a property or collection yields a copy, and setting
	/// properties on that copy leaves the stored value unchanged.
	/// </summary>
	public struct LocId : IComparable<LocId>, IComparable
	{
		private string m_Tag;

		private string m_TableId;

		private string m_StringId;

		private bool m_IsMoney;

		private bool m_IsInteger;

		private bool m_IsNumber;

		private bool m_IsUrl;

		/// <summary>
		/// Stored as a float with about 7 significant digits, so 16777217 is held as 16777216.
		/// </summary>
		private float m_Number;

		public string Tag
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string TableId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string StringId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string FullId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public bool Valid
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public bool IsMoney
		{
			get { return m_IsMoney; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal set
			{
			}
		}

		public bool IsNumber
		{
			get { return m_IsNumber; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal set
			{
			}
		}

		public bool IsUrl
		{
			get { return m_IsUrl; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal set
			{
			}
		}

		public bool IsName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public float Number
		{
			get { return m_Number; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal set
			{
			}
		}

		public bool IsInteger
		{
			get { return m_IsInteger; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal set
			{
			}
		}

		/// <summary>
		/// Chaining to this() zeroes every field first, so any unassigned string stays null and any
		/// unassigned flag stays false.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public LocId(string tableId, string stringId)
			: this()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LocId(string fullId)
			: this()
		{
		}
	}
}
