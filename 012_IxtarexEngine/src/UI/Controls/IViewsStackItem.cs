using Ixtarex.Engine.UI.Flash.Display;

namespace Ixtarex.Engine.UI.Controls
{
	/// <summary>
	/// A view that a ViewsStack tells of what it does with it: pushed, given or taking away focus,
	/// popped, added and removed.
	/// </summary>
	public interface IViewsStackItem<T> where T : DisplayObjectContainer
	{
		void OnPush(ViewsStackActionArgs<T> actionArgs, params object[] args);

		void OnFocusIn(ViewsStackActionArgs<T> actionArgs);

		void OnFocusOut(ViewsStackActionArgs<T> actionArgs);

		void OnPop(ViewsStackActionArgs<T> actionArgs);

		void OnAddedToStack(ViewsStackActionArgs<T> actionArgs);

		void OnRemovedFromStack(ViewsStackActionArgs<T> actionArgs);
	}
}
