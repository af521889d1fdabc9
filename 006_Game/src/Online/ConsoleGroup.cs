using Ixtarex.Engine;

namespace Game.Online
{
	/// <summary>
	/// The debug console's popups.
	/// </summary>
	public class ConsoleGroup : Component
	{
		public ConsolePopup CreatePopup()
		{
			return new ConsolePopup();
		}
	}
}
