namespace Ixtarex.Engine.UI.Controls.List
{
	/// <summary>
	/// Raised when an item of a list is tapped, or a touch on it ends; the arguments name the item and its index.
	/// </summary>
	public delegate void ItemTapDelegate(object sender, ListViewItemEventArgs e);
}
