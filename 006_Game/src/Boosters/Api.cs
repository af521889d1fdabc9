namespace Game.Boosters
{
	using Game.Components;
	using Game.Inventories;
	using Game.Items;

	/// <summary>
	/// The game's services as the in-level boosters reach them: Meta holds the tools the player
	/// can unlock, Inventories the player's stock of items (the world's Inventory component).
	/// </summary>
	public static class Api
	{
		public static class Meta
		{
			public static Unlockables Unlockables { get; } = new Unlockables();
		}

		public static class Inventories
		{
			/// <summary>
			/// Sets an item's stock to a value, tagged with the source of the change.
			/// </summary>
			public static InventorySetter SetInventory { get; } = new InventorySetter();

			/// <summary>
			/// The player's stock of the item; zero without an inventory.
			/// </summary>
			public static int GetInventoryValue(IInventoryItem item)
			{
				var inventory = Find.First<Inventory>();
				return inventory != null && inventory.Items.TryGetValue(item, out var amount) ? amount : 0;
			}
		}

		public static class Animations
		{
			/// <summary>
			/// The easing that fades play in with.
			/// </summary>
			public static Ixtarex.Engine.UI.Animation.Tween.EaseDelegate PlayInCurve { get; } = Ixtarex.Engine.UI.Animation.Easing.Linear.EaseNone;
		}
	}
}
