/*
 * Implements IListStrategy, keeping ListSettings, an item count and the items' holder container;
 * the holder is protected, so a subclass can reach the container directly.
 */
using Ixtarex.Engine.UI.Flash.Display;

namespace Ixtarex.Engine.UI.Controls.List
{
    public class LeftAlignedList : IListStrategy
    {
        protected ListSettings Setting;

        private int itemCount;

        protected DisplayObjectContainer holder;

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
