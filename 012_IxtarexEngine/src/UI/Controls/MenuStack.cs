using System;

using Ixtarex.Logs;

namespace Ixtarex.Engine.UI.Controls
{
	/// <summary>
	/// A stack of menus that raises StackChanged on every add, push, focus change, pop and removal,
	/// and hides covered menus when focus changes.
	/// </summary>
	public class MenuStack : ViewsStack<Menu>
	{
		public static readonly int INVALID_INDEX = -1;

		private MenuStackEventHandler onChanged;
		public event MenuStackEventHandler StackChanged
		{
			add { this.onChanged += value; }
			remove { this.onChanged -= value; }
		}
		
		private EventHandler onDisposed;
		public event EventHandler Destroyed
		{
			add { this.onDisposed += value; }
			remove { this.onDisposed -= value; }
		}

		public Menu TargetMenu
		{
			get; private set;
		}

		public MenuStack() : base() { }

		/// <summary>
		/// Only raises Destroyed; it neither pops nor disposes the menus in the stack.
		/// </summary>
		public void Destroy()
		{
			if (this.onDisposed != null)
			{
				this.onDisposed(this, EventArgs.Empty);
			}
		}

		#region RegisterMenuType

		public void RegisterMenuType(Type menuType, Ixtarex.Engine.UI.Flash.Display.DisplayObjectContainer container) { }

		#endregion

		#region IViewsStackItem<Menu> Members

		internal override void ViewAdded(Menu item)
		{
			if (this.onChanged != null)
			{
				// Every StackChanged notification passes a null param and MenuAction.Invalid, so
				// listeners can tell them apart only by MenuEvent.
				this.onChanged(this, new MenuStackEventArgs(MenuEvent.Added, null, MenuStackEventArgs.MenuAction.Invalid));
			}
			this.OnChange(this, new ViewsStackActionArgs<Menu>(item, ViewsStackActionArgs<Menu>.ActionType.Add));
		}
		internal override void ViewPushed(Menu item, params object[] args)
		{
			if (this.onChanged != null)
			{
				this.onChanged(this, new MenuStackEventArgs(MenuEvent.Push, null, MenuStackEventArgs.MenuAction.Invalid));
			}
		}
		internal override void ViewGotFocus(Menu item)
		{
			if (this.onChanged != null)
			{
				this.onChanged(this, new MenuStackEventArgs(MenuEvent.FocusIn, null, MenuStackEventArgs.MenuAction.Invalid));
			}
			// Hiding runs after StackChanged subscribers have been notified.
			this.HideMenusBelow();
		}
		internal override void ViewLostFocus(Menu item)
		{
			if (this.onChanged != null)
			{
				this.onChanged(this, new MenuStackEventArgs(MenuEvent.FocusOut, null, MenuStackEventArgs.MenuAction.Invalid));
			}
		}
		internal override void ViewPopped(Menu item)
		{
			if (this.onChanged != null)
			{
				this.onChanged(this, new MenuStackEventArgs(MenuEvent.Pop, null, MenuStackEventArgs.MenuAction.Invalid));
			}
		}
		internal override void ViewRemoved(Menu item)
		{
			if (this.onChanged != null)
			{
				this.onChanged(this, new MenuStackEventArgs(MenuEvent.Removed, null, MenuStackEventArgs.MenuAction.Invalid));
			}

			// For a menu with DisposeOnRemove set, the stack's Destroyed event is raised, with the
			// stack as sender.
			if (item.DisposeOnRemove)
			{
				if (this.onDisposed != null)
				{
					this.onDisposed(this, EventArgs.Empty);
				}
			}
		}

		void OnChange(object sender, ViewsStackActionArgs<Menu> args)
		{
		}

		/// <summary>
		/// With 0 or 1 active menus this does nothing. It only hides menus and never shows them
		/// again. Example: activeSize 4, activeIndex 2 checks indices 0–1 for SingleInstance and
		/// index 3 for SingleInstanceOnTop; index 2 is left alone.
		/// </summary>
		private void HideMenusBelow()
		{
			int activeSize = this.ActiveSize;
			if (activeSize > 1)
			{
				int activeIndex = this.ActiveIndex;

				Menu menu = null;

				int index;
				for (index = 0; index < activeIndex; index++)
				{
					menu = this.PeekAt(index);

					if (menu.SingleInstance)
						menu.IsKeepingBelowVisible = false;
				}
				for (index = activeSize - 1; index > activeIndex; index--)
				{
					menu = this.PeekAt(index);

					if (menu.SingleInstanceOnTop)
						menu.IsKeepingBelowVisible = false;
				}
			}
		}

		#endregion
	}

	#region Extensions

	public static class MenusStackExtensions
	{
		/// <summary>
		/// Pops and disposes menus from the top until the top is an instance of type or the stack
		/// is empty (Peek returns null). The matching menu stays on the stack.
		/// </summary>
		public static void PopAllAboveMenu(this Ixtarex.Engine.UI.Flash.Display.DisplayObject fromTarget, Type type)
		{
			MenuStack stack = global::UserInterface.Root.Instance.MenuStack;
			Menu menu;
			do
			{
				menu = stack.Peek();
				if (menu == null)
					break;

				if (type.IsInstanceOfType(menu))
					break;

				menu = stack.Pop();
				menu.Dispose();
			}
			while (true);
		}

		/// <summary>
		/// Pops every menu but, unlike PopAllAboveMenu, does not dispose them.
		/// </summary>
		public static void ClearMenus(this Ixtarex.Engine.UI.Flash.Display.DisplayObject fromTarget)
		{
			while (!global::UserInterface.Root.Instance.MenuStack.IsEmpty())
			{
				global::UserInterface.Root.Instance.MenuStack.Pop();
			}
		}
	}

	#endregion
}
