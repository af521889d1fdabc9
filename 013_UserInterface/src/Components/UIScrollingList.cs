using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using System;

namespace UserInterface.Components
{
    public class UIScrollingList : ScrollingList, IFastAccess
    {
        /// <summary>
        /// Write-only and internal, unlike the public SetInitValue method.
        /// </summary>
        internal int InitValue { set { } }

        /// <summary>
        /// Write-only, so the arrow setting cannot be read back through this property.
        /// </summary>
        public bool ShowArrows { set { } }

            /// <summary>
            /// Shows/Hides the arrow according to the position
            /// </summary>
            /// <param name="sender">Event sender</param>
            /// <param name="eventArgs">Event data</param>
            public void HandleArrowsOnItemCountSet(object sender = null, EventArgs eventArgs = null)
        {

        }


        /// <summary>
        /// Shows/Hides the arrow according to the position
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="x">Current X position</param>
        /// <param name="y">Current Y position</param>
        public void HandleArrows(object sender = null, float x = 0, float y = 0)
        {

        }


        /// <summary>
        /// Removes the arrows when the ScrollingList is removed from the stage
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event data</param>
        private void RemoveArrowsWhenRemoved(object sender = null, EventArgs e = null)
        {

        }


        /// <summary>
        /// Handler for LayoutEnd event
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event data</param>
        private void UIScrollingList_LayoutEnd(object sender, EventArgs e)
        {

        }


        /// <summary>
        /// Has the ListViewItemEventArgs handler signature, so it can be attached to per-item list
        /// events.
        /// </summary>
        private void DisposeItem(object sender, ListViewItemEventArgs e)
        {
        }

        public override void DisplayList()
        {

        }




        /// <summary>
        /// Initial value of the list.
        /// Note: Values before this initValue are disposed( as in not loaded until user scrolls to that region)
        /// </summary>
        /// <param name="value"> Index of the item in the arraylist</param>
        public void SetInitValue(int value)
        {

        }

        /// <summary>
        /// Explicit interface implementation, callable only through an IFastAccess reference and
        /// not on a UIScrollingList variable.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            this.FastSetFallback(token, level, value);
        }
    }
}
