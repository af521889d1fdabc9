/*
 * Names one localized string as a table id plus a string id, which can be parsed from or joined
 * into the form "table:string", and orders ids by that joined text. Formatting flags and a number
 * travel with the id, and their setters are internal.
 */
using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	public struct LocId : IComparable<LocId>, IComparable
	{
		private string m_Tag;

		private string m_TableId;

		private string m_StringId;

		private bool m_IsMoney;

		private bool m_IsInteger;

		private bool m_IsNumber;

		private bool m_IsUrl;

		private float m_Number;

		public string Tag
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return m_Tag; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { m_Tag = value; }
		}

		public string TableId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return m_TableId; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { m_TableId = value; }
		}

		public string StringId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return m_StringId; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { m_StringId = value; }
		}

		/// <summary>
		/// Joins with the separator only when a table is set: table "menu" and string "play" give
		/// "menu:play", while no table gives just "play".
		/// </summary>
		public string FullId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return string.IsNullOrEmpty(m_TableId) ? m_StringId : m_TableId + Separator + m_StringId; }
		}

		/// <summary>
		/// Only the string id counts, so an id with a table but no string id is not valid.
		/// </summary>
		public bool Valid
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return !string.IsNullOrEmpty(m_StringId); }
		}

		public bool IsMoney
		{
			get { return m_IsMoney; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal set
			{ m_IsMoney = value; }
		}

		public bool IsNumber
		{
			get { return m_IsNumber; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal set
			{ m_IsNumber = value; }
		}

		public bool IsUrl
		{
			get { return m_IsUrl; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal set
			{ m_IsUrl = value; }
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
			{ m_Number = value; }
		}

		public bool IsInteger
		{
			get { return m_IsInteger; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal set
			{ m_IsInteger = value; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LocId(string tableId, string stringId)
			: this()
		{
			m_TableId = tableId;
			m_StringId = stringId;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LocId(string fullId)
			: this()
		{
			// Splits at the first separator, so "a:b:c" gives table "a" and string "b:c". A null
			// or colon-free input becomes a string id with no table, and ":x" gives an empty table
			// id with string "x".
			int separator = fullId == null ? -1 : fullId.IndexOf(Separator);
			if (separator < 0)
			{
				m_StringId = fullId;
			}
			else
			{
				m_TableId = fullId.Substring(0, separator);
				m_StringId = fullId.Substring(separator + 1);
			}
		}

		/// <summary>
		/// The id with no table and no string: not Valid.
		/// </summary>
		public static readonly LocId None = new LocId();

		/// <summary>
		/// Separates the table id from the string id in a full id ("table:string").
		/// </summary>
		public const char Separator = ':';

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static LocId FromString(string fullId)
		{
			return new LocId(fullId);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int CompareTo(LocId other)
		{
			// Compares the joined text ordinally, so case matters, and ids built either way from
			// "menu:play" compare equal; a null full id sorts first.
			return string.CompareOrdinal(FullId, other.FullId);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		int IComparable.CompareTo(object obj)
		{
			// Any object that is not a LocId, null included, sorts before this id.
			return obj is LocId other ? CompareTo(other) : 1;
		}
	}
}
