/*
 * Builds a card Control for one inventory item. The constructor labels the buy button, refreshes
 * the amount from the item and subscribes to the button's TouchTap. If inventory is set at that
 * point, it also listens for added items.
 */
namespace UserInterface.MovieClips
{
	using Ixtarex.Engine;
	using Ixtarex.Engine.UI.Controls;
	using Ixtarex.Engine.UI.Flash.Display;
	using Ixtarex.Engine.UI.Flash.Text;
	using Ixtarex.Engine.UI.Flash.Geom;
	using Ixtarex.Util;
	using Ixtarex.Aspects;

	using Game;
	using Game.Scripts;
	using Game.Inventories;
	using Game.Items;

	using UserInterface.Components;
	using UserInterface.Screens;

	public class InventoryCard : Control
	{
		[FastAccess]
		public Textfield textName;

		[FastAccess]
		public Textfield textAmount;

		[FastAccess]
		public UIButton btnBuy;

		[FastAccess]
		public MovieClip render;

		Inventory inventory;

		public InventoryCard(IInventoryItem item)
			: base()
		{
			btnBuy.Label = "✚";

			RefreshAmount(item);

			btnBuy.TouchTap += (object sender, TouchEventArgs touchEvent) =>
			{
			};

			if(inventory != null)
			{
				inventory.OnItemAdded += (IInventoryItem addedItem) =>
				{
					// Additions are matched by runtime type, so a null addition or an item of
					// another class is ignored.
					if(addedItem == null || addedItem.GetType() != item.GetType())
						return;
				};
			}
		}

		void RefreshAmount(IInventoryItem item)
		{

		}
	}
}
