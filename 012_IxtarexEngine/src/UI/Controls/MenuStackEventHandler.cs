namespace Ixtarex.Engine.UI.Controls
{
	/// <summary>
	/// Signature for menu stack handlers. e carries the MenuStackEventArgs.
	/// </summary>
	public delegate void MenuStackEventHandler(object sender, MenuStackEventArgs e);
}
