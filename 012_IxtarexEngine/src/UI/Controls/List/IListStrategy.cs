using Ixtarex.Engine.UI.Flash.Display;

namespace Ixtarex.Engine.UI.Controls.List
{
	/// <summary>
	/// How a scrolling list places its items in their holder and moves them.
	/// </summary>
	public interface IListStrategy
	{
		void SetItemsHolder(DisplayObjectContainer holder);

		void SetListSetting(ListSettings setting);

		void SetItemCount(int count);

		void PlaceItemFront(DisplayObject item, int index);

		void PlaceItemBack(DisplayObject item, int index);

		void Move(Vector2 deltaPos, int firstVisibleItemIndex, int firstMainItemIndex, bool applyElasticDistance, out int newFirstMainItemIndex);
	}
}
