using Ixtarex.Engine.UI.Input;

namespace Ixtarex.Engine.UI.Controls
{
	/// <summary>
	/// Raised when a scrolling list's content begins, goes on or ends moving.
	/// </summary>
	public delegate void MoveDelegate(object sender, MoveEventArgs e);
}
