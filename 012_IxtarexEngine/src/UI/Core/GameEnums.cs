using System;

namespace Ixtarex.Engine.UI.Core
{
	/// <summary>
	/// Flags the whole UI shares.
	/// </summary>
	public static class GameEnums
	{
		[Flags]
		public enum GameFlags
		{
			None = 0,
			/// <summary>
			/// The next advance steps every animation as if resynchronised.
			/// </summary>
			ForceResyncInNextAdvance = 1,
		}
	}
}
