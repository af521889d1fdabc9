namespace Ixtarex.Engine
{
	/// <summary>
	/// Something shown on screen that can be hidden, such as a loading screen.
	/// </summary>
	public interface IHide
	{
		void Hide();
	}
}
