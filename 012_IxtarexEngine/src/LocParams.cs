using System.Runtime.CompilerServices;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	public class LocParams
	{
		/// <summary>
		/// readonly fixes only the reference, and the setters are public, so changing Alignment,
		/// Direction or LocFormattingType here changes it for everyone using Default.
		/// </summary>
		public static readonly LocParams Default;

		private LocAlignment alignment;

		private LocDirection direction;

		private LocFormattingType locFormattingType;

		public LocAlignment Alignment
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public LocDirection Direction
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public LocFormattingType LocFormattingType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LocParams()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LocParams(LocAlignment alignment, LocDirection direction, LocFormattingType locFormattingType)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static LocParams()
		{
		}
	}
}
