using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The game's objects that every part reaches.
	/// </summary>
	public static class Global
	{
		/// <summary>
		/// The object that holds the game's services (the online component, the account linker, the
		/// time manager...): the one tagged GameRoot.
		/// </summary>
		public static GameObject GameServiceManager
		{
			get { return GameObject.FindWithTag("GameRoot"); }
		}
	}
}
