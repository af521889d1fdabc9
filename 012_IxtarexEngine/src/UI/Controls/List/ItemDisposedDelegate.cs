namespace Ixtarex.Engine.UI.Controls.List
{
	/// <summary>
	/// Raised when an item leaves a list; the arguments name the item and its index.
	/// </summary>
	public delegate void ItemDisposedDelegate(object sender, ListViewItemEventArgs e);
}
