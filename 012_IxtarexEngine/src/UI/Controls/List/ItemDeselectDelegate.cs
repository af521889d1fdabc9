namespace Ixtarex.Engine.UI.Controls.List
{
	/// <summary>
	/// Raised when an item of a list is deselected; the arguments name the item and its index.
	/// </summary>
	public delegate void ItemDeselectDelegate(object sender, ListViewItemEventArgs e);
}
