using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Layout
{
	/// <summary>
	/// Extension methods for performing layout operations in the UI.
	/// </summary>
	public static class LayoutExtensions
	{
		/// <summary>
		/// Updates the layout of an ILayoutable.
		/// </summary>
		/// <param name="target">The ILayoutable which will have its layout updated.</param>
		public static void UpdateLayout( this ILayoutable target )
		{
		}

		/// <summary>
		/// Distributes a set of objects so they form uniformly-spaced lines according to an anchor.
		/// </summary>
		/// <param name="objects">The objects that will be distributed.</param>
		/// <param name="referenceBounds">The reference bounds that will serve as the anchor for the objects.</param>
		/// <param name="vertical">The vertical anchor. If not "None", this is the anchor line reference used to distribute objects horizontally, one next 
		/// to another, in columns.</param>
		/// <param name="vSpacing">The spacing (in pixels) between objects, vertically.</param>
		/// <param name="autoVSpacing">If true, automatically calculates the spacing to fit all the objects across the height of the anchor.</param>
		/// <param name="horizontal">The horizontal anchor. If not "None", this is the anchor line reference used to distribute objects vertically, one atop
		/// another as a column.</param>
		/// <param name="hSpacing">The spacing (in pixels) between objects, horizontally.</param>
		/// <param name="autoHSpacing">If true, automatically calculates the spacing to fit all the objects across the width of the anchor.</param>
		public static void Distribute( this IEnumerable<DisplayObject> objects, Rectangle referenceBounds, VerticalAnchor vertical = VerticalAnchor.None, float vSpacing = 0, bool autoVSpacing = false,
			HorizontalAnchor horizontal = HorizontalAnchor.None, float hSpacing = 0, bool autoHSpacing = false )
		{
		}

		/// <summary>
		/// Scales this object to fit a reference set of bounds.
		/// </summary>
		/// <param name="displayObject">The DisplayObject that will be scaled.</param>
		/// <param name="referenceBounds">The reference bounds that will serve as scale references when scaling this object.</param>
		/// <param name="scaleMode">The scale mode (exact fit, crop to aspect or fit to aspect).</param>
		public static void ScaleTo( this DisplayObject displayObject, Rectangle referenceBounds, ScaleMode scaleMode )
		{
		}

		/// <summary>
		/// Scales an object to fit a reference object, using a specified <see cref="ScaleMode"/>.
		/// </summary>
		/// <param name="displayObject">The DisplayObject that will be scaled.</param>
		/// <param name="referenceObject">The reference object whose scale this object will attempt to match.</param>
		/// <param name="scaleMode">The scale mode (exact fit, crop to aspect or fit to aspect).</param>
		public static void ScaleTo( this DisplayObject displayObject, DisplayObject referenceObject, ScaleMode scaleMode )
		{
		}
	}
}
