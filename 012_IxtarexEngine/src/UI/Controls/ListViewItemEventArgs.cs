/*
 * Event arguments for list items. ListViewItemEventArgs carries an item's index, its display
 * object and optionally its data entry. ListViewIndexEventArgs carries a current and a previous
 * index.
 */
using System;
using Ixtarex.Engine.UI.Flash.Display;

namespace Ixtarex.Engine.UI.Controls
{
    public class ListViewItemEventArgs : EventArgs
    {
        int itemIndex;

        object data;

        DisplayObject displayItem;

        public int ItemIndex
        {
            get { return itemIndex; }
            private set { itemIndex = value; }
        }

        public object Data
        {
            get { return data; }
            // Only code in the same assembly can set Data, so handlers can read it but not replace
            // it; it stays null unless the raiser assigns it.
            internal set { data = value; }
        }

        public DisplayObject DisplayItem
        {
            get { return displayItem; }
            set { displayItem = value; }
        }

        public ListViewItemEventArgs(int itemIndex)
        {
            ItemIndex = itemIndex;
        }
    }

    public class ListViewIndexEventArgs : EventArgs
    {
        int currentIndex;

        int previousIndex;

        public int CurrentIndex
        {
            get { return currentIndex; }
            private set { currentIndex = value; }
        }

        public int PreviousIndex
        {
            get { return previousIndex; }
            private set { previousIndex = value; }
        }

        public ListViewIndexEventArgs(int currentIndex, int previousIndex)
        {
            CurrentIndex = currentIndex;
            PreviousIndex = previousIndex;
        }
    }
}
