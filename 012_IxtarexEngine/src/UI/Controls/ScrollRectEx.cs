using System;

using Ixtarex.Engine.UI.Flash.Display;

namespace Ixtarex.Engine.UI.Controls
{
	/// <summary>
	/// A scroll pane that scrolls one way and lays out its content itself: its items (the content
	/// sprite's children, or the pane's own when it has no content sprite) are stacked in a column.
	/// </summary>
	public class ScrollRectEx : ScrollPane
	{
		private bool vertical;

		/// <summary>
		/// True scrolls up and down only, false left and right only.
		/// </summary>
		public bool Vertical
		{
			get { return vertical; }
			set
			{
				vertical = value;
				ScrollVertically = value;
				ScrollHorizontally = !value;
			}
		}

		private DisplayObjectContainer Items { get { return (DisplayObjectContainer)Content ?? this; } }

		/// <summary>
		/// Sizes the content sprite to cover its visible items, takes the visible bounds again, and
		/// keeps the content scrolled within them.
		/// </summary>
		public void RecalcContent()
		{
			var content = Content;
			if (content != null)
			{
				float right = 0, bottom = 0;
				foreach (var item in content.Children ?? new DisplayObject[0])
				{
					if (!item.Visible)
						continue;
					right = Math.Max(right, item.X + item.Width);
					bottom = Math.Max(bottom, item.Y + item.Height);
				}
				content.Width = right;
				content.Height = bottom;
			}
			SetBoundsRect();
			MoveBy(Vector2.Zero);
		}

		/// <summary>
		/// Stacks the visible items in a column in their display order, each below the one before,
		/// starting at the top, then recalculates the content.
		/// </summary>
		public void ArrangeScrollerVertically()
		{
			float y = 0;
			foreach (var item in Items.Children ?? new DisplayObject[0])
			{
				if (!item.Visible || item == Content)
					continue;
				item.Y = y;
				y += item.Height;
			}
			RecalcContent();
		}
	}
}
