namespace Ixtarex.Engine.UI.Controls.List
{
	/// <summary>
	/// Raised when an item of a list is given its data; the arguments name the item and its index.
	/// </summary>
	public delegate void ItemDataDelegate(object sender, ListViewItemEventArgs e);
}
