/*
 * A control that shows its selected string in a textfield label and fills list rows with the same
 * strings. Setting SelectedIndex updates the label from items and then raises ValueChanged, on
 * every set, even when the index is unchanged. Setting Items replaces the list and selects index
 * 0. The list view callbacks draw each row's text in the global colour, up to the display's base
 * width, and ItemDistance fades rows by their distance.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;


using System;
using System.Collections.Generic;

namespace Ixtarex.Engine.UI.Diagnostics
{
    public class MyComboBox : Ixtarex.Engine.UI.Controls.Control, IFastAccess
    {
        protected int selectedIndex = 0;
        
        private EventHandler ValueChangedHandler;
        protected List<string> items = new List<string>();

        public int SelectedIndex
        {
            set
            {
                // The index must lie inside items. Otherwise items[value] throws before any
                // handler is told.
                selectedIndex = value;
                label.text = items[value];
                ValueChangedHandler?.Invoke(this, null);
            }
        }

        public event EventHandler ValueChanged
        {
	        add
	        {
	            ValueChangedHandler += value;
	        }
	        remove
	        {
	            ValueChangedHandler -= value;
	        }
        }

        public List<string> Items
        {
            set
            {
                items = value;
                // An empty list makes this selection throw, since index 0 does not exist.
                SelectedIndex = 0;
            }
        }

        protected Textfield label;

        private Rectangle listBounds;
        private ListSettings settings;
        private ScrollableListView listView;        

        public Textfield Textfield
        {
            get
            {
                return label;
            }
        }

        public string Label
        {
            set { label.text = value; }
        }

        public ScrollableListView ListView
        {
            get
            {
                return listView;
            }
        }

		public MyComboBox()
		{
		}
		

		private void ListView_IndexChanged(object sender, ListViewIndexEventArgs e)
        {
		}

        private void ListView_ItemData(object sender, ListViewItemEventArgs e)
		{
			e.Success = true;


			ListDisplayObject displayItem = e.DisplayItem;
			ListData dataItem = e.Data;
			int index = e.ItemIndex;



			int width, height;
			// The base width read here limits how wide the generated row text may be.
			display.Properties.TryGetValue(PropertyEnum.BASE_WIDTH, out width);
			display.Properties.TryGetValue(PropertyEnum.BASE_HEIGHT, out height);

			FontArchiveList AssetList = DisplayObject.Global.FontArchive;

			// generate the content
			TextToken multiToken = new TextToken(new TextFormat(AssetList.GetFont(dataItem.font) as BitmapFontArchive, dataItem.height, DisplayObject.Global.Color), items[index]);
			// convert the token set to text
			Textfield worldText = multiToken.Generate(0, width, settings.subdivisions, 0);
			// set the rendering properties of the world text data item
			displayItem.TextField = worldText;
			displayItem.visible = true;
		}

        private void ItemDistance(DisplayObject displayItem, float distance)
        {
            // A distance of 8.5 gives 0 and full alpha, while 0.5 or 16.5 give 1 and alpha 0; rows
            // further out get alpha below zero.
            distance = System.Math.Abs(distance - 8.5f) / 8.0f;
            color32float color = (color32float)Color32.Lerp(new Color32(0xFF, 0xFF, 0xFF, 0xAF), Color32.White, 1 - MathUtils.TransformRange(0.0f, 1.0f, 0.0f, 1.0f, distance, MapTo.Sinus));
            (displayItem as Textfield).SetTextFormat(textFormat: (displayItem as Textfield).GetTextFormat(0, (displayItem as Textfield).Length, color));
            displayItem.alpha = 1 - distance;
            displayItem.visible = true;
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
