using System;
using System.Collections.Generic;

namespace Game.DataTables
{
	/// <summary>
	/// Readies the levels a table has read.
	/// </summary>
	public static class LevelDataHelper
	{
		/// <summary>
		/// Keeps each event level's flash-reveal threshold within its moves: a threshold above the
		/// move count would reveal the board before the first move, so it is brought down to it.
		/// </summary>
		public static void SetupFlashRevealThresholdAndMoveCount(List<TLELevelData> levels)
		{
			foreach (TLELevelData level in levels)
				level.FlashRevealThreshold = Math.Min(level.FlashRevealThreshold, level.MoveCount);
		}
	}
}
