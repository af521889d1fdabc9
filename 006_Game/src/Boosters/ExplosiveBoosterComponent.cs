namespace Game.Boosters
{
	using System;
	using Game.Scripts;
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
		
		public void Deactivate()
		{
		}
		
		private void GenerateFakeTile()
		{
		}
		
		public void MoveTo(Vector3 position)
		{
		}
		
		public void UseOnTile()
		{
			UsageCount++;
			AddBoosterInventoryItem();
			RaiseBoosterTimeEvent();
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
