using System;

namespace Ixtarex.Engine.UI.Controls
{
	/// <summary>
	/// Action is not set by the constructor; it keeps the enum default until internal code assigns
	/// it.
	/// </summary>
	public class MenuEventArgs : EventArgs
	{
		public MenuEvent Type { internal set; get; }
		public object Param { internal set; get; }
		/// <summary>
		/// The menu the stack did it with.
		/// </summary>
		public Menu Item { internal set; get; }
		// remember the action
		public ViewsStackActionArgs<Menu>.ActionType Action { internal set; get; }

		public MenuEventArgs(MenuEvent type = MenuEvent.None, object param = null)
		{
			this.Type = type;
			this.Param = param;
		}
	}
}
