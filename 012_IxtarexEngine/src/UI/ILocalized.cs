namespace Ixtarex.Engine.UI
{
	/// <summary>
	/// A UI object whose text comes from the string tables by its id, and is read again when the
	/// language changes.
	/// </summary>
	public interface ILocalized
	{
		void RefreshText();
	}
}
