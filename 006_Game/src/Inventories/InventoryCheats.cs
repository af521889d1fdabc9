using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Game.Boosters;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Util;
using Ixtarex.Logs;

namespace Game.Inventories
{
	/// <summary>
	/// Cheat methods to add or remove inventory items
	/// </summary>
	public static partial class InventoryCheats
	{
		/// <summary>
		/// Current world
		/// </summary>
		private static Ixtarex.Engine.World World { [MethodImpl(MethodImplOptions.NoInlining)] get => Ixtarex.Engine.GameApplication.Instance.World; }

		/// <summary>
		/// Game characters
		/// </summary>
		public static Dictionary<string, object> CheatCharacters { [MethodImpl(MethodImplOptions.NoInlining)] get; } =
			Game.DataTables.CharacterData.all.ToDictionary(sc => sc.Name, sc => (object) sc);

		/// <summary>
		/// Removes a character from the Inventory
		/// </summary>
		[Debug("Inventory")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void RemoveCharacter([DebugMethodParam(nameof(CheatCharacters))]Game.DataTables.CharacterData character)
		{
			// A null selection removes every character.
			if (character == null)
			{
				RemoveAllCharacters();
			}
			else
				MatchManager.Instance.RemoveCharacter(character);
		}

		/// <summary>
		/// Removes all characters from the Inventory
		/// </summary>
		[Debug("Inventory")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void RemoveAllCharacters()
		{
			// Each item returned for removal is passed to MatchManager.RemoveCharacter once.
			foreach (var characterItem in GetCharacterIemsForRemoval())
			{
				MatchManager.Instance.RemoveCharacter(characterItem);
			}
		}

		/// <summary>
		/// Gives 1 of each character
		/// </summary>
		[Debug("Inventory")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void GiveAllCharacters()
		{
			// Each cached character is passed once, so one call grants one of each entry in
			// CacheManager.Characters.
			foreach (var characterData in CacheManager.Characters)
			{
				MatchManager.Instance.AddCharacter(characterData);
			}
		}

		/// <summary>
		/// Unlocks Minnie in evogame
		/// </summary>
		[Debug("Inventory")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void UnlockMinnie()
		{
			// The same index goes to the unlock flag and to the dialog, so the two must be kept in
			// step if it changes.
			const int characterIndex = 7;
			CacheManager.EvoData.SetEvoUnlocked(characterIndex, true);
			CampaignMapManager.TriggerEvoUnlockDialog(characterIndex);
		}

		/// <summary>
		/// Small amounts
		/// </summary>
		private static Dictionary<string, object> CheatSmallAmounts { [MethodImpl(MethodImplOptions.NoInlining)] get; } = new Dictionary<string, object>{{"1", 1},
			{"2", 2},
			{"3", 3},
			{"5", 5}};

		/// <summary>
		/// Adds a booster bomb
		/// </summary>
		[Debug("Inventory")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AddBoosterBomb([DebugMethodParam(nameof(CheatSmallAmounts))] int amount)
		{
			AddItem(new BoosterBomb(), amount); 
		}

		/// <summary>
		/// Adds a booster rocket
		/// </summary>
		[Debug("Inventory")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AddBoosterRocket([DebugMethodParam(nameof(CheatSmallAmounts))] int amount)
		{
			AddItem(new BoosterRocket(), amount);
		}

		/// <summary>
		/// Adds a booster disco ball
		/// </summary>
		[Debug("Inventory")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AddBoosterDiscoBall([DebugMethodParam(nameof(CheatSmallAmounts))] int amount)
		{
			AddItem(new BoosterDiscoBall(), amount);
		}

		/// <summary>
		/// Removes all boosters from the inventory
		/// </summary>
		[Debug("Inventory")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void RemoveAllBoosters()
		{
			// Only BoosterBomb and BoosterLineBomb entries match, so other booster types stay in
			// the inventory.
			var itemsForRemoval = CacheManager.Boosters.Where(booster => (booster is BoosterBomb || booster is BoosterLineBomb));

			foreach (Items.IInventoryItem item in itemsForRemoval)
			{
				MatchManager.Instance.RemoveBooster(item);
			}

			Log.Debug("Removed all bombs and line bombs from the inventory.");
		}

		/// <summary>
		/// Adds a booster hammer
		/// </summary>
		[Debug("Inventory")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AddBoosterHammer([DebugMethodParam(nameof(CheatSmallAmounts))] int amount)
		{
			AddItem(new BoosterHammer(), amount);
		}

		/// <summary>
		/// Adds a booster skill charge
		/// </summary>
		[Debug("Inventory")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AddBoosterSkillCharge([DebugMethodParam(nameof(CheatSmallAmounts))] int amount)
		{
			AddItem(new BoosterSkillCharge(), amount);
		}

		/// <summary>
		/// Adds a booster rearrange
		/// </summary>
		[Debug("Inventory")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AddBoosterRearrange([DebugMethodParam(nameof(CheatSmallAmounts))] int amount)
		{
			AddItem(new BoosterRearrange(), amount);
		}
		
		/// <summary>
		/// Adds a BoosterRowClearer
		/// </summary>
		[Debug("Inventory")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AddBoosterRowClearer([DebugMethodParam(nameof(CheatSmallAmounts))] int amount)
		{
			AddItem(new BoosterRowClearer(), amount);
		}

		/// <summary>
		/// Adds a BoosterColumnClearer
		/// </summary>
		[Debug("Inventory")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AddBoosterColumnClearer([DebugMethodParam(nameof(CheatSmallAmounts))] int amount)
		{
			AddItem(new BoosterColumnClearer(), amount);
		}

		/// <summary>
		/// Resets the Hammer count to 1
		/// </summary>
		[Debug("Inventory")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ResetHammers()
		{
			// find a hammer
			var itemsForRemoval = CacheManager.Boosters.Where(booster => booster is BoosterHammer);
			// FirstOrDefault gives null when no hammer is cached, and then the count is left
			// unchanged.
			BoosterHammer hammerBoost = (BoosterHammer)itemsForRemoval.FirstOrDefault();
			if (hammerBoost != null)
			{
				// Sets the count to exactly 1 rather than adding one, so calling this twice still
				// leaves 1.
				MatchManager.Instance.SetBoosterItemCount(hammerBoost, 1);
			}
		}

		/// <summary>
		/// Adds an item to the inventory
		/// </summary>
		/// <param name="item">Item to add</param>
		/// <param name="amount">Amount to add</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AddItem(Items.IInventoryItem item, int amount = 1)
		{
			// Calls AddBooster once per unit with the same instance, so amount 3 makes three
			// calls, and zero or a negative amount adds nothing.
			for (var i = 0; i < amount; ++i)
			{
				MatchManager.Instance.AddBooster(item);
			}
		}

		/// <summary>
		/// The characters the player's inventory holds, taken out of it before any is removed.
		/// </summary>
		private static List<Game.DataTables.CharacterData> GetCharacterIemsForRemoval()
		{
			var inventory = Game.Components.Find.First<Inventory>();
			return inventory == null ? new List<Game.DataTables.CharacterData>() : inventory.Items.Keys.OfType<Game.DataTables.CharacterData>().ToList();
		}
	}
}
