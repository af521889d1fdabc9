/*
 * The column clearer is an explosive booster whose every use on a tile takes one from its stock,
 * and it adds no time or deactivation event of its own.
 */
namespace Game.Boosters
{
	using Ixtarex.Aspects;
	using Ixtarex.Engine.UI.Diagnostics;
	
	public partial class ColumnClearerBooster : ExplosiveBoosterComponent, IFastAccess
	{
		private const string ColumnClearerBoosterTutorialLevelName = "ColumnClearerTuto";
		
		public override string FakeTileTemplate {get {return base.FakeTileTemplate;}}
		public override BoosterType BoosterType {get {return base.BoosterType;}}
		
		[Debug("Debug")]
		public static bool EnableColumnClearerButton {get; set;}
		
		public static int? UnlockLevel {get;}
		public static bool IsBoosterLocked {get;}
		
		internal override void AddBoosterInventoryItem()
		{
			// Reads the current count and writes it back one lower as a consume source, so a count
			// of 3 becomes 2.
			Api.Inventories.SetInventory.Call(InventoryConstants.COLUMN_CLEARER, Api.Inventories.GetInventoryValue(InventoryConstants.COLUMN_CLEARER) - 1, new ConsumeInventorySource("Column clearer used"));
		}
		
		internal override void RaiseBoosterTimeEvent()
		{
		}
		
		/// <summary>
		/// Left empty, so deactivation signals only through the base's OnBoosterDeactivated
		/// callback.
		/// </summary>
		internal override void RaiseDeactivationEvent()
		{
		}
	}
}
