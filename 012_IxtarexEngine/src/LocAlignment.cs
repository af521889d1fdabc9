/*
 * Defines a closed set of text alignments as shared instances. The constructors are private, so
 * only the static constructor creates values, each alignment exists once, and values can be
 * compared by reference. All lists the five in the order Default, Right, Left, Center, Justify.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	public class LocAlignment
	{
		public static readonly LocAlignment Default;

		public static readonly LocAlignment Right;

		public static readonly LocAlignment Left;

		public static readonly LocAlignment Center;

		public static readonly LocAlignment Justify;

		public static List<LocAlignment> All;

		private string m_Alignment;

		public string Alignment
		{
			get { return m_Alignment; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				m_Alignment = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private LocAlignment()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private LocAlignment(string alignment)
		{
			Alignment = alignment;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static LocAlignment()
		{
			Default = new LocAlignment("Default");
			Right = new LocAlignment("Right");
			Left = new LocAlignment("Left");
			Center = new LocAlignment("Center");
			Justify = new LocAlignment("Justify");
			// All is filled only after every field above is assigned, so it holds no null entry.
			All = new List<LocAlignment> { Default, Right, Left, Center, Justify };
		}
	}
}
