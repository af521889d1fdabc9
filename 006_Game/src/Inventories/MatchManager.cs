using Game.Components;
using Game.DataTables;
using Game.Items;

namespace Game.Inventories
{
	/// <summary>
	/// Gives and takes the player's boosters and characters, in the player's inventory.
	/// </summary>
	public class MatchManager
	{
		public static MatchManager Instance { get; } = new MatchManager();

		private static Inventory Inventory => Find.First<Inventory>();

		public void AddBooster(IInventoryItem booster) => Inventory?.AddItem(booster);

		/// <summary>
		/// Takes every one of the booster the player holds.
		/// </summary>
		public void RemoveBooster(IInventoryItem booster) => Inventory?.RemoveAllItem(booster);

		/// <summary>
		/// The player holds exactly count of the booster.
		/// </summary>
		public void SetBoosterItemCount(IInventoryItem booster, int count)
		{
			Inventory?.RemoveAllItem(booster);
			Inventory?.AddItem(booster, count);
		}

		public void AddCharacter(CharacterData character) => Inventory?.AddItem(character);

		public void RemoveCharacter(CharacterData character) => Inventory?.RemoveAllItem(character);
	}
}
