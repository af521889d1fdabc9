using System.Collections.Generic;
using System.Linq;
using Game.Boosters;
using Game.Components;
using Game.DataTables;
using Game.Inventories;

namespace Game
{
	/// <summary>
	/// The game's data at hand: the characters, the player's boosters and the evo unlocks.
	/// </summary>
	public class CacheManager
	{
		/// <summary>
		/// Every character of the character table.
		/// </summary>
		public static IEnumerable<CharacterData> Characters => CharacterData.all;

		/// <summary>
		/// The boosters the player's inventory holds, taken out of it so that it can change while
		/// they are gone through.
		/// </summary>
		public static List<Booster> Boosters => Find.First<Inventory>()?.Items.Keys.OfType<Booster>().ToList() ?? new List<Booster>();

		public static EvoData EvoData { get; } = new EvoData();
	}
}
