using System.Collections.Generic;

namespace Game.Online
{
	/// <summary>
	/// The player's achievements, whose counts go to the online profile. No achievement table
	/// ships, so there are none.
	/// </summary>
	public class AchievementsManager
	{
		public static AchievementsManager Instance { get; } = new AchievementsManager();

		private readonly List<string> achievements = new List<string>();

		private readonly HashSet<string> unlocked = new HashSet<string>();

		public int GetUnlockedAchievementCount()
		{
			return unlocked.Count;
		}

		public int NumberOfAchievements()
		{
			return achievements.Count;
		}
	}
}
