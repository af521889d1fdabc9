namespace Ixtarex.Engine.UI.Controls.List
{
	/// <summary>
	/// Raised when an item of a list is selected; the arguments name the item and its index.
	/// </summary>
	public delegate void ItemSelectDelegate(object sender, ListViewItemEventArgs e);
}
