/*
 * Declares a duration unit as an integer amount and a LocId; both properties expose setters only.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
	public class UnitDuration
	{
		private int amount;

		private LocId locIdUnit;

		public int Amount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public LocId LocId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public UnitDuration()
			: base()
		{
		}
	}
}
