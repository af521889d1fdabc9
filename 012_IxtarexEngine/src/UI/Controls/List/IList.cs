namespace Ixtarex.Engine.UI.Controls.List
{
	/// <summary>
	/// A control that shows its items as a list.
	/// </summary>
	public interface IList
	{
	}
}
