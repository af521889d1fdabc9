using System.ComponentModel;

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

		public override void UpdateLayout()
		{
		}
	}
}
