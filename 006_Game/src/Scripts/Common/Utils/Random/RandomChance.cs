using Game.Utils;

namespace Game.Scripts.Common.Utils.Random
{
	/// <summary>
	/// Rolls a chance given in percent.
	/// </summary>
	public static class RandomChance
	{
		private static readonly SystemRandom random = new SystemRandom();

		/// <summary>
		/// True with the given chance in percent: never at 0 or below, always at 100 or above.
		/// </summary>
		public static bool YouHaveBeenLucky(float percent)
		{
			return random.Range(100f) < percent;
		}
	}
}
