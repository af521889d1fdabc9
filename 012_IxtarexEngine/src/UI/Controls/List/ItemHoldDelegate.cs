namespace Ixtarex.Engine.UI.Controls.List
{
	/// <summary>
	/// Raised when an item of a list is held; the arguments name the item and its index.
	/// </summary>
	public delegate void ItemHoldDelegate(object sender, ListViewItemEventArgs e);
}
