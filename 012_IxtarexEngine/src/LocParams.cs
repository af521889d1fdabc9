/*
 * Bundles the alignment, direction and formatting type used to lay out localized text. A new
 * instance starts with Default alignment, Default direction and Smart formatting.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	public class LocParams
	{
		/// <summary>
		/// One shared instance built by the static constructor; its setters are public, so a change
		/// to it reaches every user of LocParams.Default.
		/// </summary>
		public static readonly LocParams Default;

		private LocAlignment alignment;

		private LocDirection direction;

		private LocFormattingType locFormattingType;

		public LocAlignment Alignment
		{
			get { return alignment; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				alignment = value;
			}
		}

		public LocDirection Direction
		{
			get { return direction; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				direction = value;
			}
		}

		public LocFormattingType LocFormattingType
		{
			get { return locFormattingType; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				locFormattingType = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LocParams()
		{
			alignment = LocAlignment.Default;
			direction = LocDirection.Default;
			locFormattingType = LocFormattingType.Smart;
		}

		/// <summary>
		/// Stores the arguments as given; a null argument is not replaced by a default here.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public LocParams(LocAlignment alignment, LocDirection direction, LocFormattingType locFormattingType)
		{
			this.alignment = alignment;
			this.direction = direction;
			this.locFormattingType = locFormattingType;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static LocParams()
		{
			Default = new LocParams();
		}
	}
}
