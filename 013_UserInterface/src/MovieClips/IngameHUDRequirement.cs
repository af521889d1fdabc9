/*
 * Represents one HUD requirement, built either from a tile type and a target amount or from a
 * Condition object. IsFulfilled reads the condition's Fulfilled state. A property-change handler
 * copies the condition's ToString into the text field. IsComplete is a separate public flag that
 * only Complete sets.
 */
namespace UserInterface.MovieClips
{
	using System;

	using Ixtarex.Aspects;
	using Ixtarex.Engine;
	using Ixtarex.Engine.UI.Controls;
	using Ixtarex.Engine.UI.Flash.Display;
	using Ixtarex.Engine.UI.Flash.Text;
	using Ixtarex.Engine.UI.Flash.Geom;

	using Game;
	using Game.Scripts;
	using Game.Scripts.Conditions;
	using UserInterface.Components;

	public class IngameHUDRequirement : MovieClip
	{
		#region CONSTANTS

		public const string kNamePrefix = "req_";

		#endregion

		public bool IsComplete = false;

		[FastAccess]
		public MovieClip icon;

		[FastAccess]
		public MovieClip iconTick;

		[FastAccess]
		public IngameHUDTextRequirement textRequirement;

		Condition condition;
		string tileTypeToCollect;
		int targetAmount;
		bool initialized;

		/// <summary>
		/// Valid only on instances built from a Condition; the tile-type constructor leaves
		/// condition null, and this getter reads it directly.
		/// </summary>
		public bool IsFulfilled
		{
			get
			{
				return condition.Fulfilled;
			}
		}

		public IngameHUDRequirement(string tileTypeToCollect, int targetAmount)
		{
			this.tileTypeToCollect = tileTypeToCollect;
			this.targetAmount = targetAmount;
		}

		public IngameHUDRequirement(Condition condition)
		{
			this.condition = condition;
		}

		void IngameHUDRequirement_AddedToStage(object sender, EventArgs e)
		{
		}

		void IngameHUDRequirement_RemovedFromStage(object sender, EventArgs e)
		{
		}

		void TileCollectionCondition_OnPropertyChanged(Component sender, string propertyName)
		{
			// Also reads condition, so it needs the Condition constructor as well.
			textRequirement.Label = condition.ToString();
		}

		public void SetAmount(int Amount)
		{
		}

		public void Complete()
		{
			IsComplete = true;
		}

		public override void Dispose()
		{
			base.Dispose();
		}
	}
}
