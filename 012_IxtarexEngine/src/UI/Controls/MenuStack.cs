using System;
using System.Collections.Generic;

using Ixtarex.Engine.UI.Flash.Display;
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

		/// <summary>
		/// The menu the last push by key went to.
		/// </summary>
		public Menu TargetMenu
		{
			get; private set;
		}

		/// <summary>
		/// The stack made last: the game's, which its UI root makes.
		/// </summary>
		public static MenuStack Instance { get; private set; }

		public MenuStack() : base()
		{
			Instance = this;
		}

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

		#region Menus by key

		private readonly Dictionary<string, MenuStackItem> items = new Dictionary<string, MenuStackItem>();

		/// <summary>
		/// The registration of the menu on top, or null when the top menu was not pushed by a key.
		/// </summary>
		public MenuStackItem top
		{
			get
			{
				Menu menu = this.Top;
				if (menu == null)
					return null;
				foreach (MenuStackItem item in this.items.Values)
				{
					if (item.menu == menu)
						return item;
				}
				return null;
			}
		}

		/// <summary>
		/// Registers the clip that shows the menu of the key.
		/// </summary>
		public MenuStackItem Register(string key, DisplayObject display)
		{
			MenuStackItem item = this.GetItem(key);
			item.display = display;
			return item;
		}

		/// <summary>
		/// Registers what makes the menu of the key; each push by the key makes a new one.
		/// </summary>
		public MenuStackItem RegisterProvider(string key, Func<Menu> provider)
		{
			MenuStackItem item = this.GetItem(key);
			item.provider = provider;
			return item;
		}

		public bool IsRegistered(string key)
		{
			return this.items.ContainsKey(key);
		}

		/// <summary>
		/// Pushes the menu registered under the key: the provider's menu holding the registered
		/// clip, else the clip itself when it is a menu. An unknown key pushes nothing.
		/// </summary>
		public Menu Push(string key, params object[] args)
		{
			MenuStackItem item;
			if (!this.items.TryGetValue(key, out item))
			{
				Log.Warning("MenuStack: no menu is registered as " + key);
				return null;
			}
			if (item.callback != null && !item.callback(item.menu))
				return null;

			Menu menu = item.provider != null ? item.provider() : item.display as Menu;
			if (menu == null)
			{
				Log.Warning("MenuStack: the menu " + key + " has neither a provider nor a menu clip");
				return null;
			}
			if (item.display != null && item.display != menu && item.display.Parent != menu)
				menu.AddChild(item.display);
			if (menu.Name == null)
				menu.Name = key;

			item.menu = menu;
			this.TargetMenu = menu;
			this.Push(menu, args);
			item.pushed?.Invoke(menu);
			if (item.touched != null)
			{
				menu.TouchTap -= item.touched;
				menu.TouchTap += item.touched;
			}
			return menu;
		}

		/// <summary>
		/// Sets what decides whether a push by the key shows its menu now (it gets the menu the
		/// last push made, or null).
		/// </summary>
		public void RegisterCallback(string key, Func<Menu, bool> callback)
		{
			this.GetItem(key).callback = callback;
		}

		/// <summary>
		/// Sets what runs when the menu of the key is pushed by its key, gets the focus, and is
		/// tapped.
		/// </summary>
		public void AddEvent(string key, Action<Menu> pushed = null, Action<Menu> shown = null, TouchEventHandler touched = null)
		{
			MenuStackItem item = this.GetItem(key);
			item.pushed = pushed;
			item.shown = shown;
			item.touched = touched;
		}

		/// <summary>
		/// Pops the menus down to and with the menu pushed by the key (or named so). When it is not
		/// in the stack, nothing is popped and notFound (top, key, this stack) answers.
		/// </summary>
		public bool PopUntilMenu(string key, Func<Menu, string, MenuStack, bool> notFound = null)
		{
			MenuStackItem item;
			Menu menu = this.items.TryGetValue(key, out item) && item.menu != null && this.Contains(item.menu)
				? item.menu
				: this.stack.FindLast(m => m.Name == key);
			if (menu == null)
				return notFound != null && notFound(this.Top, key, this);

			while (this.Count > 0 && this.Pop() != menu)
			{
			}
			return true;
		}

		/// <summary>
		/// Pushes the menu of the key on behalf of the caller, who is handed on to the menu with
		/// its name.
		/// </summary>
		public Menu Push(string callerName, string key, object caller)
		{
			return this.Push(key, new object[] { callerName, caller });
		}

		public Menu PeekMenu()
		{
			return this.Top;
		}

		/// <summary>
		/// Takes the menu pushed by the key, or else named so, out of the stack.
		/// </summary>
		public bool TryRemoveMenu(string name)
		{
			MenuStackItem item;
			Menu menu = null;
			if (this.items.TryGetValue(name, out item) && item.menu != null && this.Contains(item.menu))
				menu = item.menu;
			else
				menu = this.stack.FindLast(m => m.Name == name);

			if (menu == null)
				return false;
			this.RemoveAt(this.IndexOf(menu));
			return true;
		}

		/// <summary>
		/// Pops every menu but the bottom one.
		/// </summary>
		public void PopToRoot()
		{
			while (this.Count > 1)
				this.Pop();
		}

		private MenuStackItem GetItem(string key)
		{
			MenuStackItem item;
			if (!this.items.TryGetValue(key, out item))
			{
				item = new MenuStackItem(key);
				this.items.Add(key, item);
			}
			return item;
		}

		#endregion

		#region IViewsStackItem<Menu> Members

		internal override void ViewAdded(Menu item)
		{
			item.MenuStack = this;
			if (this.onChanged != null)
			{
				// Every StackChanged notification passes a null param and MenuAction.Invalid, so
				// listeners can tell them apart only by MenuEvent.
				this.onChanged(this, new MenuStackEventArgs(MenuEvent.Added, null, MenuStackEventArgs.MenuAction.Invalid) { Item = item });
			}
			this.OnChange(this, new ViewsStackActionArgs<Menu>(item, ViewsStackActionArgs<Menu>.ActionType.Add));
		}
		internal override void ViewPushed(Menu item, params object[] args)
		{
			item.MenuStack = this;
			if (this.onChanged != null)
			{
				this.onChanged(this, new MenuStackEventArgs(MenuEvent.Push, null, MenuStackEventArgs.MenuAction.Invalid) { Item = item });
			}
			item.OnMenuStackPush(args != null && args.Length > 0 ? args[0] : null);
		}
		internal override void ViewGotFocus(Menu item)
		{
			if (this.onChanged != null)
			{
				this.onChanged(this, new MenuStackEventArgs(MenuEvent.FocusIn, null, MenuStackEventArgs.MenuAction.Invalid) { Item = item });
			}
			item.OnFocusIn();
			foreach (MenuStackItem registered in this.items.Values)
			{
				if (registered.menu == item && registered.shown != null)
					registered.shown(item);
			}
			// Hiding runs after StackChanged subscribers have been notified.
			this.HideMenusBelow();
		}
		internal override void ViewLostFocus(Menu item)
		{
			if (this.onChanged != null)
			{
				this.onChanged(this, new MenuStackEventArgs(MenuEvent.FocusOut, null, MenuStackEventArgs.MenuAction.Invalid) { Item = item });
			}
			item.OnFocusOut();
		}
		internal override void ViewPopped(Menu item)
		{
			if (this.onChanged != null)
			{
				this.onChanged(this, new MenuStackEventArgs(MenuEvent.Pop, null, MenuStackEventArgs.MenuAction.Invalid) { Item = item });
			}
			item.OnMenuStackPop();
		}
		internal override void ViewRemoved(Menu item)
		{
			if (this.onChanged != null)
			{
				this.onChanged(this, new MenuStackEventArgs(MenuEvent.Removed, null, MenuStackEventArgs.MenuAction.Invalid) { Item = item });
			}

			// A menu with DisposeOnRemove set is disposed when it is removed.
			if (item.DisposeOnRemove)
			{
				item.Dispose();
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
			MenuStack stack = MenuStack.Instance;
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
			while (!MenuStack.Instance.IsEmpty())
			{
				MenuStack.Instance.Pop();
			}
		}
	}

	#endregion
}
