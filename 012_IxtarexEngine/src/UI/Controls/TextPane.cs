/*
 * Shows a list of text lines as a scrollable list. Setting Lines gives the array to the list and
 * also joins it into Text, and setting the style sheet or the default format decides how each
 * rendered line item is styled. Scroll height and scroll step come from itemHeight, and each
 * change scrolls back to the first line.
 */
using System;
using System.Text;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Aspects;

namespace Ixtarex.Engine.UI.Controls
{
	public class TextPane : ScrollableListView
	{
		string[] lines;
		StyleSheet styleSheet;
		int textSize;
		float autoScrollSpeed = 0;

		public string[] Lines
		{
			set
			{
				lines = value;

				// A null or empty array only updates the lines field, which AddedToStageHandler
				// later hands to DataProvider. Example: {"a","b"} makes Text "a\nb\n".
				if (value != null && value.Length > 0)
				{
					this.DataProvider = lines;
					StringBuilder builder = new StringBuilder();
					foreach (string line in value)
					{
						builder.Append(line);
						builder.Append("\n");
					}
					base.Text = builder.ToString();
					ScrollToIndex(0);
				}
			}
		}

		public StyleSheet StyleSheet
		{
			set
			{
				styleSheet = value;
				// Clears the item renderer and sets Text to itself, so the lines are rendered
				// again with the new sheet.
				setTextItemRenderer(null);
				base.Text = base.Text;
			}
		}

		public global::Ixtarex.Engine.UI.Flash.Text.TextFormat DefaultTextFormat
		{
			set
			{
				global::Ixtarex.Engine.UI.Flash.Text.TextFormat t = new global::Ixtarex.Engine.UI.Flash.Text.TextFormat();
				t.Font = value.Font;
				t.SizeDefined = value.SizeDefined;
				// Size is forced to 1 in the shared format, and the given size is kept in
				// textSize.
				t.Size = 1;
				t.ColorDefined = value.ColorDefined;
				t.Color = value.Color;
				t.SoftcodeDefined = value.SoftcodeDefined;
				t.Softcode = value.Softcode;
				t.FontFilePathDefined = value.FontFilePathDefined;
				t.FontFilePath = value.FontFilePath;
				GlobalTextFormat = t;
				textSize = value.Size;
				// One line scrolls by itemHeight, with a step of half that.
				ScrollableHeight = (int)(itemHeight);
				ScrollStep = ScrollableHeight / 2;
				ScrollToIndex(0);
			}
		}

		public int LineSpacing
		{
			set
			{
				// Percentage of itemHeight. Example: itemHeight 40 and value 150 give 60, with a
				// step of 30.
				ScrollableHeight = (int)(itemHeight * value / 100f);
				ScrollStep = ScrollableHeight / 2;
				ScrollToIndex(0);
			}
		}

		public float AutoScrollSpeed
		{
			set
			{
				autoScrollSpeed = value;
			}
		}

		public TextPane(ListSettings setting)
			: base(setting)
		{
			UseCollider = true;
			GlobalTextFormat = new global::Ixtarex.Engine.UI.Flash.Text.TextFormat("default", 1, 0);
			textSize = 1;
			AddedToStage += AddedToStageHandler;
			RemovedFromStage += RemovedFromStageHandler;
		}

		private void AddedToStageHandler(object sender, EventArgs e)
		{
			lineData += LineDataHandler;
			this.DataProvider = lines;
		}

		private void RemovedFromStageHandler(object sender, EventArgs e)
		{
			lineData -= LineDataHandler;
		}

		private void TimerHandler(object sender, EventArgs e)
		{
			// Moves back one index while positionY is past dataProviderZeroIndex, and otherwise
			// jumps ahead by the data length.
			if (positionY > dataProviderZeroIndex)
			{
				ScrollToIndex(currentIndex - 1);
			}
			else
			{
				ScrollToIndex(currentIndex + dataProvider.Length);
			}
		}

		protected virtual void LineDataHandler(object sender, ListViewItemEventArgs e)
		{
			Textfield textField = (Textfield)e.DisplayItem;
			// The sheet's "default" style takes precedence over GlobalTextFormat, and each item is
			// single-line and vertically centred.
			if (styleSheet != null)
			{
				textField.DefaultTextFormat = styleSheet.GetStyle("default").CreateTextFormat();
			}
			else
			{
				textField.DefaultTextFormat = GlobalTextFormat;
			}

			textField.VerticalAlign = TextVerticalAlign.Middle;
			textField.Multiline = false;
			textField.Text = e.Data;
		}
	}
}
