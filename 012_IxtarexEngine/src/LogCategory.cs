namespace Ixtarex.Engine
{
	/// <summary>
	/// The categories the engine's own log lines are filed under.
	/// </summary>
	public static class LogCategory
	{
		/// <summary>
		/// The native menus and their screens.
		/// </summary>
		public const string RSG = "RSG";
	}
}
