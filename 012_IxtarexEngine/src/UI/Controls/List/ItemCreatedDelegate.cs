namespace Ixtarex.Engine.UI.Controls.List
{
	/// <summary>
	/// Raised when an item is made in a list; the arguments name the item and its index.
	/// </summary>
	public delegate void ItemCreatedDelegate(object sender, ListViewItemEventArgs e);
}
