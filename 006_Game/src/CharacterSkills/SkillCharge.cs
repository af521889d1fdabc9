namespace Game.CharacterSkills
{
	using System;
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
		/// Get-only, so this can be set only at construction, unlike the settable any-ball count
		/// below.
		/// </summary>
		public int NumTilesToChargeSkill {get;}
		private SkillChargeData skillChargeData;
		
		public int NumTilesToChargeSkillAnyBall {get; set;}
		public bool IgnoreSpeed {get; set;}
		
		private CharacterManager characterManager;
		private GameLogic gameLogic;
		
		public override void OnStart()
		{
		}
		
		public void OnTileAction(Tile tile, Action onComplete)
		{
		}
		
		private void Score(Tile tile)
		{
		}

		[Debug("Level")]
		public static void ChargeSkill()
		{
		}

		public static void OverChargeSkill()
		{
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
