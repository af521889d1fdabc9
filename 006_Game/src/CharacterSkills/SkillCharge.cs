namespace Game.CharacterSkills
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Game.Characters;
	using Game.DataTables;
	using Game.Scripts;
	using Ixtarex.Aspects;
	using Ixtarex.Engine;
	using Ixtarex.Engine.UI.Diagnostics;
	using Ixtarex.Util;
	
	public partial class SkillCharge : Component, IFastAccess
	{
		/// <summary>
		/// The tiles that fill the meter: the any-ball count below, which the template sets.
		/// </summary>
		public int NumTilesToChargeSkill => NumTilesToChargeSkillAnyBall;
		private SkillChargeData skillChargeData;
		
		public int NumTilesToChargeSkillAnyBall {get; set;}
		public bool IgnoreSpeed {get; set;}
		
		private CharacterManager characterManager;
		private GameLogic gameLogic;
		
		/// <summary>
		/// Each move of the player sends the tiles of the cluster it collects to the meter.
		/// </summary>
		public override void OnStart()
		{
			characterManager = Game.Components.Find.First<CharacterManager>();
			gameLogic = Game.Components.Find.First<GameLogic>();
			eventManager = Game.Scripts.Events.EventManager.Instance;
			eventManager.OnMoved += OnMoved;
		}

		private Game.Scripts.Events.EventManager eventManager;

		public override void OnStop()
		{
			eventManager.OnMoved -= OnMoved;
		}

		private void OnMoved(Tile tile)
		{
			foreach (var collected in tile?.TileProvider.Cluster?.TilesInCluster.ToList() ?? new List<Tile>())
				OnTileAction(collected, null);
		}
		
		public void OnTileAction(Tile tile, Action onComplete)
		{
			Score(tile);
			onComplete?.Invoke();
		}
		
		private void Score(Tile tile)
		{
			characterManager?.Character?.Skill?.AddScore(1);
		}

		/// <summary>
		/// Fills the meter of the character in play.
		/// </summary>
		[Debug("Level")]
		public static void ChargeSkill()
		{
			var skill = Game.Components.Find.First<CharacterManager>()?.Character?.Skill;
			var charge = Game.Components.Find.First<SkillCharge>();
			if (skill != null && charge != null)
				skill.AddScore(charge.NumTilesToChargeSkill - skill.SkillScore);
		}

		/// <summary>
		/// Fills the meter of the character in play, and as much again as overcharge.
		/// </summary>
		[Debug("Level")]
		public static void OverChargeSkill()
		{
			ChargeSkill();
			var charge = Game.Components.Find.First<SkillCharge>();
			if (charge != null)
				Game.Components.Find.First<CharacterManager>()?.Character?.Skill?.AddScore(charge.NumTilesToChargeSkill);
		}
		/// <summary>
		/// A struct, so copies are independent: changing Tag or Value on a copy leaves the stored
		/// value as it was.
		/// </summary>
		public struct PowerupValue
		{
			public string Tag {get; set;}
			public int Value {get; set;}
		}
	}
}
