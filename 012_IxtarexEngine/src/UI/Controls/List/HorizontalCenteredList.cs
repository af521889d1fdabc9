/*
 * Implements IListStrategy, holding the items' container, the ListSettings, an item count and a
 * center point stored as two floats. Move takes a drag delta and two indices and returns a new
 * first main item index through an out parameter.
 */
using Ixtarex.Engine.UI.Flash.Display;

namespace Ixtarex.Engine.UI.Controls.List
{
    public class HorizontalCenteredList : IListStrategy
    {
        /// <summary>
        /// Protected so subclasses can read the settings; ItemCount is readable by subclasses too,
        /// but its setter is private and it is stored apart from the itemCount field.
        /// </summary>
        protected ListSettings Setting;

        private int itemCount;

        private DisplayObjectContainer holder;

        private float centerX;

        private float centerY;

        protected int ItemCount { get; private set; }

        public void SetItemsHolder(DisplayObjectContainer holder)
        {
        }

        public void SetListSetting(ListSettings setting)
        {
        }

        public void SetItemCount(int count)
        {
        }

        public void PlaceItemFront(DisplayObject item, int index)
        {
        }

        public void PlaceItemBack(DisplayObject item, int index)
        {
        }

        public void Move(Vector2 deltaPos, int firstVisibleItemIndex, int firstMainItemIndex, bool applyElasticDistance, out int newFirstMainItemIndex)
        {
            // An out parameter must be assigned on every path; this method assigns 0.
            newFirstMainItemIndex = 0;
        }
    }
}
