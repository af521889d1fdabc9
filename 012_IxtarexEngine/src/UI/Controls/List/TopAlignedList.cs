/*
 * Implements IListStrategy, keeping ListSettings, an item count and a protected holder.
 * PlaceItemFront, PlaceItemBack and Move are virtual, so a subclass can change placement and
 * movement and keep the stored settings.
 */
using Ixtarex.Engine.UI.Flash.Display;

namespace Ixtarex.Engine.UI.Controls.List
{
    public class TopAlignedList : IListStrategy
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

        public virtual void PlaceItemFront(DisplayObject item, int index)
        {
        }

        public virtual void PlaceItemBack(DisplayObject item, int index)
        {
        }

        public virtual void Move(Vector2 deltaPos, int firstVisibleItemIndex, int firstMainItemIndex, bool applyElasticDistance, out int newFirstMainItemIndex)
        {
            // An out parameter must be assigned on every path; this method assigns 0.
            newFirstMainItemIndex = 0;
        }
    }
}
