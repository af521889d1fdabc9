using System.ComponentModel;
using System.Runtime.CompilerServices;
using Ixtarex.Templates;

namespace Ixtarex.Engine.UI.Flash.Filters
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public abstract class Filter
	{
		internal int NATIVE_STRUCT_SIZE = 81;

		/// <summary>
		/// The numbers are part of each ID: DropShadow, Blur and Glow are 0 to 2, and the others
		/// are fixed at 6 and 9.
		/// </summary>
		public enum FilterID
		{
			DropShadow,Blur,Glow,
			ColorMatrix = 6,ColorMap = 9
		}

		public abstract FilterID ID { [MethodImpl(MethodImplOptions.NoInlining)] get; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public abstract byte[] ToByteArray();
	
		/// <summary>
		/// The empty filter list that a display object without filters holds.
		/// </summary>
		public static readonly Filter[] EmptyFilter = new Filter[0];

		/// <summary>
		/// The colour transform this filter comes to when it is drawn as one (as a text field's
		/// native filters are) for the target; a filter that changes no colour gives the identity.
		/// </summary>
		public virtual Geom.ColorTransform GetColorTransform(RenderTarget renderTarget, Display.DisplayObject displayObject)
		{
			return Geom.ColorTransform.Default;
		}
}
}
