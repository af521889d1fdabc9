/*
 * Defines a closed set of text directions, Default, LeftToRight and RightToLeft, each created once
 * by the static constructor. The constructors are private, so code compares directions by
 * reference and finds all three, in that order, in All.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	public class LocDirection
	{
		public static readonly LocDirection Default;

		public static readonly LocDirection LeftToRight;

		public static readonly LocDirection RightToLeft;

		public static List<LocDirection> All;

		private string m_Direction;

		public string Direction
		{
			get { return m_Direction; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				m_Direction = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private LocDirection()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private LocDirection(string direction)
		{
			Direction = direction;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static LocDirection()
		{
			Default = new LocDirection("Default");
			LeftToRight = new LocDirection("LeftToRight");
			RightToLeft = new LocDirection("RightToLeft");
			// Built last, once the three fields above are assigned.
			All = new List<LocDirection> { Default, LeftToRight, RightToLeft };
		}
	}
}
