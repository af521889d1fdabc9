using System.Collections.Generic;
using System.ComponentModel;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Logs;
using Ixtarex.Templates;

namespace Ixtarex.Engine.UI.Layout
{
	/// <summary>
	/// Base for the row, column and grid layouts. It holds the spacing, anchors and per-object
	/// cached bounds that the concrete layouts share.
	/// </summary>
	public abstract class UILayout : ILayout
	{
		/// <summary>
		/// Static, so a single value is shared by every layout instance, and reassigning it affects
		/// all of them.
		/// </summary>
		internal static Rectangle DefaultAlignmentBounds = new Rectangle( );

		DisplayObjectContainer container;

		bool layoutNeedsUpdate;

		float hSpacing;
		float vSpacing;
		bool autoHSpacing;
		bool autoVSpacing;
		protected internal HorizontalAnchor hAnchor;
		/// <summary>
		/// Protected internal so subclasses can read the anchor directly, because the VAnchor
		/// property only has a setter.
		/// </summary>
		protected internal VerticalAnchor vAnchor;

		/// <summary>
		/// Keyed by DisplayObject reference, so each object has at most one cached bound.
		/// </summary>
		Dictionary<DisplayObject, Rectangle> cachedObjectsBounds;


		/// <summary>
		/// Hidden from property browsers.
		/// </summary>
		[Browsable(false)]
		[TemplateIgnore(true)]
		public DisplayObjectContainer Container { set { container = value; } }

		/// <summary>
		/// The setter is private, so an override of SuspendLayout or ResumeLayout that skips the
		/// base method cannot change this flag.
		/// </summary>
		protected bool IsLayoutSuspended { get; private set; }

		/// <summary>
		/// The spacing between the elements, horizontally. When using a vertical layout, this is the spacing between
		/// each column of elements. When using a horizontal layout, this only has an effect if <see cref="UILayout.AutoHSpacing"/>
		/// is true, in which case this is the minimum spacing for the layout. When using a grid layout, this is the horizontal
		/// spacing between each cell.
		/// </summary>
		/// <value>The horizontal spacing.</value>
		public virtual float HSpacing { set { hSpacing = value; } }

		/// <summary>
		/// The spacing between the elements, vertically. When using a horizontal layout, this is the spacing between
		/// each row of elements. When using a vertical layout, this only has an effect if <see cref="UILayout.AutoVSpacing"/>
		/// is true, in which case this is the minimum spacing for the layout. When using a grid layout, this is the vertical
		/// spacing between each cell.
		/// </summary>
		/// <value>The horizontal spacing.</value>
		public virtual float VSpacing { set { vSpacing = value; } }

		/// <summary>
		/// If true, the <see cref="HSpacing"/> is calculated automatically based on the objects encompass size.
		/// This only has an effect when using a vertical layout.
		/// </summary>
		/// <value><c>true</c> if automatic horizontal spacing; otherwise, <c>false</c>.</value>
		public virtual bool AutoHSpacing { set { autoHSpacing = value; } }

		/// <summary>
		/// If true, the <see cref="VSpacing"/> is calculated automatically based on the objects encompass size.
		/// This only has an effect when using a horizontal layout.
		/// </summary>
		/// <value><c>true</c> if automatic vertical spacing; otherwise, <c>false</c>.</value>
		public virtual bool AutoVSpacing { set { autoVSpacing = value; } }

		/// <summary>
		/// Gets or sets the horizontal anchor used when placing objects in the container space.
		/// </summary>
		/// <value>The horizontal anchor.</value>
		public HorizontalAnchor HAnchor { set { hAnchor = value; } }
		/// <summary>
		/// Gets or sets the vertical anchor used when placing objects in the container space.
		/// </summary>
		/// <value>The vertical anchor.</value>
		public VerticalAnchor VAnchor { set { vAnchor = value; } }

		public UILayout()
		{
		}

		/// <summary>
		/// The container whose children are placed, and its bounds in its own space.
		/// </summary>
		protected DisplayObjectContainer LayoutContainer { get { return container; } }

		protected Rectangle ContainerBounds { get { return new Rectangle(0, 0, container.Width, container.Height); } }

		protected float HorizontalSpacing { get { return hSpacing; } }

		protected float VerticalSpacing { get { return vSpacing; } }

		/// <summary>
		/// The children that the layout places, in their order in the container.
		/// </summary>
		protected List<DisplayObject> LaidOutObjects()
		{
			var objects = new List<DisplayObject>();
			for (int i = 0; i < container.NumChildren; i++)
				objects.Add(container.GetChildAt(i));
			return objects;
		}

		/// <summary>
		/// Places the objects one after another along an axis from the start of the bounds: the
		/// spacing between them is the given one, or with automatic spacing the one that spreads
		/// them over the bounds (never less than the given one). The row they make is then aligned
		/// in the bounds by the anchor of that axis.
		/// </summary>
		static void Spread(List<DisplayObject> objects, float start, float length, float spacing, bool auto, bool horizontal, int anchor)
		{
			float total = 0;
			foreach (DisplayObject obj in objects)
				total += horizontal ? obj.Width : obj.Height;
			if (auto && objects.Count > 1)
				spacing = System.Math.Max(spacing, (length - total) / (objects.Count - 1));
			total += spacing * System.Math.Max(0, objects.Count - 1);

			// anchor: 0 start, 1 center, 2 end.
			float position = start + (anchor == 1 ? (length - total) / 2 : anchor == 2 ? length - total : 0);
			foreach (DisplayObject obj in objects)
			{
				if (horizontal)
				{
					obj.X = position;
					position += obj.Width + spacing;
				}
				else
				{
					obj.Y = position;
					position += obj.Height + spacing;
				}
			}
		}

		/// <summary>
		/// Aligns the suppliyed object to a set of bounds.
		/// </summary>
		/// <param name="obj">The DisplayObject to be aligned.</param>
		/// <param name="refBounds">The bounds that will serve as a reference for the alignment.</param>
		/// <param name="vAnchor">The vertical anchor. If refBounds is Rectangle.empty, it'll default to TopLeft.</param>
		/// <param name="hAnchor">The horizontal anchor. If refBounds is Rectangle.empty, it'll default to TopLeft.</param>
		protected void Align( DisplayObject obj, Rectangle refBounds, VerticalAnchor vAnchor = VerticalAnchor.None, HorizontalAnchor hAnchor = HorizontalAnchor.None )
		{
			AlignTo( obj, refBounds, vAnchor, hAnchor );
		}

		internal static void AlignTo( DisplayObject obj, Rectangle refBounds, VerticalAnchor vAnchor, HorizontalAnchor hAnchor )
		{
			if ( refBounds.Width == 0 && refBounds.Height == 0 )
			{
				vAnchor = VerticalAnchor.Top;
				hAnchor = HorizontalAnchor.Left;
			}

			AlignAxis( obj, true, hAnchor == HorizontalAnchor.Left ? 1 : hAnchor == HorizontalAnchor.Center ? 2 : hAnchor == HorizontalAnchor.Right ? 3 : hAnchor == HorizontalAnchor.Stretch ? 4 : 0,
				refBounds.Left, refBounds.Width );
			AlignAxis( obj, false, vAnchor == VerticalAnchor.Top ? 1 : vAnchor == VerticalAnchor.Center || vAnchor == VerticalAnchor.Middle ? 2 : vAnchor == VerticalAnchor.Bottom ? 3 : vAnchor == VerticalAnchor.Stretch ? 4 : 0,
				refBounds.Top, refBounds.Height );
		}

		/// <summary>
		/// Aligns the object on one axis in the span from start over length. anchor: 0 leaves it,
		/// 1 at the start, 2 centered, 3 at the end, 4 stretched over the span.
		/// </summary>
		static void AlignAxis( DisplayObject obj, bool horizontal, int anchor, float start, float length )
		{
			if ( anchor == 0 )
				return;
			if ( anchor == 4 )
			{
				if ( horizontal )
					obj.Width = length;
				else
					obj.Height = length;
			}

			float size = horizontal ? obj.Width : obj.Height;
			float position = anchor == 2 ? start + ( length - size ) / 2 : anchor == 3 ? start + length - size : start;
			if ( horizontal )
				obj.X = position;
			else
				obj.Y = position;
		}

		/// <summary>
		/// Distributes a set of objects, given a reference set of bounds. The objects can be distributed vertically, horizontally or both.
		/// Note that only one of the angles can be specified, and the objects will be fitted inside the supplied horizontal/vertival axis.
		/// </summary>
		/// <param name="objects">An enumerable list of objects to be distributed.</param>
		/// <param name="refBounds">The reference bounds over which the objects will have to fit.</param>
		/// <param name="vertically">If set to <c>true</c> distribute vertically.</param>
		/// <param name="horizontally">If set to <c>true</c> distribute horizontally.</param>
		/// <param name="vAnchor">The vertical anchor, used when aligning the objects withing the encompass of their set (this does not specify the vAnchor
		/// on the reference bounds to fit the elements in).</param>
		/// <param name="hAnchor">The horizontal anchor, used when aligning the objects withing the encompass of their set (this does not specify the hAnchor
		/// on the reference bounds to fit the elements in).</param>
		protected void Distribute( IEnumerable<DisplayObject> objects, Rectangle refBounds, bool vertically = false, bool horizontally = false,
			VerticalAnchor vAnchor = VerticalAnchor.None, HorizontalAnchor hAnchor = HorizontalAnchor.None )
		{
			var list = new List<DisplayObject>( objects );
			if ( horizontally )
			{
				Spread( list, refBounds.Left, refBounds.Width, hSpacing, autoHSpacing, true,
					hAnchor == HorizontalAnchor.Center ? 1 : hAnchor == HorizontalAnchor.Right ? 2 : 0 );
				foreach ( DisplayObject obj in list )
					Align( obj, refBounds, vAnchor, HorizontalAnchor.None );
			}
			if ( vertically )
			{
				Spread( list, refBounds.Top, refBounds.Height, vSpacing, autoVSpacing, false,
					vAnchor == VerticalAnchor.Center ? 1 : vAnchor == VerticalAnchor.Bottom ? 2 : 0 );
				foreach ( DisplayObject obj in list )
					Align( obj, refBounds, VerticalAnchor.None, hAnchor );
			}
		}

		/// <summary>
		/// Clears the cached bounds for the objects that have <see cref="ILayoutable.UiIgnoreLayout"/> bounds.
		/// </summary>
		protected void ClearCachedBounds()
		{
		}

		public virtual void SuspendLayout()
		{
			IsLayoutSuspended = true;
		}

		public virtual void ResumeLayout()
		{
			IsLayoutSuspended = false;
		}

		/// <summary>
		/// Empty here; HorizontalLayout, VerticalLayout and GridLayout each override it to do the
		/// actual placement.
		/// </summary>
		public virtual void UpdateLayout()
		{
		}
	}
}
