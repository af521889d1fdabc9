using System.ComponentModel;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Layout
{
	public class GridLayout : UILayout
	{
		public enum GridLayoutOrientation
		{
			Horizontal,
			Vertical
		}

		GridLayoutOrientation orientation;
		float cellWidth, cellHeight;

		public GridLayoutOrientation Orientation { set { orientation = value; } }
		public float CellWidth { set { cellWidth = value; } }
		public float CellHeight { set { cellHeight = value; } }

		/// <summary>
		/// Hidden from property browsers, while the value still passes through to UILayout.
		/// </summary>
		[Browsable( false )]
		public override float HSpacing { set { base.HSpacing = value; } }
		[Browsable( false )]
		public override float VSpacing { set { base.VSpacing = value; } }
		/// <summary>
		/// These setters discard the value, so automatic spacing cannot be switched on for a grid.
		/// </summary>
		[Browsable( false )]
		public override bool AutoHSpacing { set { } }
		[Browsable( false )]
		public override bool AutoVSpacing { set { } }

		public GridLayout()
		{
		}

		/// <summary>
		/// Puts the children in cells of the cell size, one after another along the orientation,
		/// and begins a new row (or column) where the next cell would leave the container. Each
		/// child is aligned in its cell by the anchors.
		/// </summary>
		public override void UpdateLayout()
		{
			if ( IsLayoutSuspended || LayoutContainer == null )
				return;

			Rectangle bounds = ContainerBounds;
			float stepX = cellWidth + HorizontalSpacing, stepY = cellHeight + VerticalSpacing;
			int perLine = orientation == GridLayoutOrientation.Horizontal
				? (int)System.Math.Max( 1, System.Math.Floor( ( bounds.Width + HorizontalSpacing ) / stepX ) )
				: (int)System.Math.Max( 1, System.Math.Floor( ( bounds.Height + VerticalSpacing ) / stepY ) );

			int index = 0;
			foreach ( DisplayObject obj in LaidOutObjects() )
			{
				int along = index % perLine, across = index / perLine;
				int column = orientation == GridLayoutOrientation.Horizontal ? along : across;
				int row = orientation == GridLayoutOrientation.Horizontal ? across : along;
				Align( obj, new Rectangle( bounds.Left + column * stepX, bounds.Top + row * stepY, cellWidth, cellHeight ), vAnchor, hAnchor );
				index++;
			}
		}
	}
}
