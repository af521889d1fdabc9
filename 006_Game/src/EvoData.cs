using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// Which characters (by index) are unlocked in the evo game.
	/// </summary>
	public class EvoData
	{
		private readonly HashSet<int> unlocked = new HashSet<int>();

		public void SetEvoUnlocked(int characterIndex, bool isUnlocked)
		{
			if (isUnlocked)
				unlocked.Add(characterIndex);
			else
				unlocked.Remove(characterIndex);
		}
	}
}
