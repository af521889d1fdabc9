namespace Ixtarex.Engine.UI.Controls
{
	/// <summary>
	/// A menu stack's change, with the parameter the caller handed on.
	/// </summary>
	public class MenuStackEventArgs : MenuEventArgs
	{
		public enum MenuAction
		{
			Invalid,
		}

		private readonly MenuAction menuAction;

		public MenuStackEventArgs(MenuEvent type, object param, MenuAction menuAction = MenuAction.Invalid)
			: base(type, param)
		{
			this.menuAction = menuAction;
		}
	}
}
