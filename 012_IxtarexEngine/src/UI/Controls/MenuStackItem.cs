using System;

using Ixtarex.Engine.UI.Flash.Display;

namespace Ixtarex.Engine.UI.Controls
{
	/// <summary>
	/// A menu registered on a MenuStack under its key: the clip that shows it, the provider that
	/// makes its menu, and the menu the last push by this key made.
	/// </summary>
	public class MenuStackItem
	{
		public readonly string key;
		public DisplayObject display;
		public Func<Menu> provider;
		public Menu menu;
		public float stackActivityTransparency;
		/// <summary>
		/// Whether a push by the key may show the menu now; null lets every push through.
		/// </summary>
		public Func<Menu, bool> callback;
		public Action<Menu> pushed;
		public Action<Menu> shown;
		public TouchEventHandler touched;

		public MenuStackItem(string key)
		{
			this.key = key;
		}
	}
}
