namespace Game.Boosters
{
	using System;
	using System.Linq;
	using Game.Scripts;
	using Game.Scripts.TapLogic;
	using Ixtarex.Aspects;
	using Ixtarex.Engine;
	using Ixtarex.Util;
	
	public partial class ExplosiveBoosterComponent : Component, IFastAccess
	{
		/// <summary>
		/// The attribute limits the file choice to *.bdae files.
		/// </summary>
		[FileName("Fake Tile", "*.bdae")]
		public virtual string FakeTileTemplate {get; set;}
		
		public string ItemId {get;}
		/// <summary>
		/// Virtual with both accessors; a subclass that overrides only the getter keeps this
		/// setter.
		/// </summary>
		public virtual BoosterType BoosterType {get; set;}
		
		/// <summary>
		/// Private setter: subclasses can read the fake tile object but cannot replace it.
		/// </summary>
		public GameObject FakeTileObject {get; private set;}
		
		public Tile FakeTile {get;}
		
		/// <summary>
		/// Only this class can change IsActive; subclasses get read access only.
		/// </summary>
		public bool IsActive {get; private set;}
		public bool IsInfiniteAllowed {get; set;}
		
		/// <summary>
		/// How many times the booster was used on a tile (the level's booster tally reads it).
		/// </summary>
		public int UsageCount {get; private set;}
		
		/// <summary>
		/// Called when the booster is deactivated; a subclass's RaiseDeactivationEvent may drop it.
		/// </summary>
		public Action OnBoosterDeactivated {get; set;}
		
		private RigidBody2D fakeTileRigidBody;
		
		/// <summary>
		/// The fake tile leaves the board and the deactivation is told.
		/// </summary>
		public void Deactivate()
		{
			IsActive = false;
			FakeTileObject?.Destroy();
			FakeTileObject = null;
			OnBoosterDeactivated?.Invoke();
			RaiseDeactivationEvent();
		}
		
		/// <summary>
		/// The fake tile that shows the booster on the board, made from its template.
		/// </summary>
		private void GenerateFakeTile()
		{
			FakeTileObject = GameObject.Instantiate(FakeTileTemplate);
		}
		
		public void MoveTo(Vector3 position)
		{
			FakeTileObject.WorldPosition = position;
		}
		
		/// <summary>
		/// Blasts the tile from the board (the row clearer its row, the column clearer its
		/// column): the fake tile is moved onto it, the level collects what it clears, and the
		/// booster is deactivated.
		/// </summary>
		public void UseOnTile(Tile tile)
		{
			UsageCount++;
			AddBoosterInventoryItem();
			RaiseBoosterTimeEvent();
			GenerateFakeTile();
			var position = tile.GameObject.WorldPosition;
			MoveTo(position);
			var level = Game.Components.Find.First<Level>();
			var cleared = BoosterType == BoosterType.RowClearer ? level.AvailableTiles.Where(t => Math.Abs(t.GameObject.WorldPosition.y - position.y) <= tile.Radius)
				: BoosterType == BoosterType.ColumnClearer ? level.AvailableTiles.Where(t => Math.Abs(t.GameObject.WorldPosition.x - position.x) <= tile.Radius)
				: new[] { tile };
			var cluster = new Cluster(Time.Zero, ClusterProviderType.Bomb, tile);
			foreach (var target in cleared.ToList())
				cluster.AddElement(new ClusterElement { Tile = target });
			cluster.RootClusterProvider = new ClusterProvider(tile, cluster);
			level.CollectCluster(cluster);
			Deactivate();
		}
		
		/// <summary>
		/// These base hooks are empty, so an override need not call base.
		/// </summary>
		internal virtual void AddBoosterInventoryItem()
		{
		}
		
		internal virtual void RaiseBoosterTimeEvent()
		{
		}
		
		internal virtual void RaiseDeactivationEvent()
		{
		}
	}
}
