using System.Runtime.CompilerServices;
using static Ixtarex.Engine.Resources;
using Game.Scripts;
using Game.Items;
using Game.Inventories;
using UserInterface.MovieClips;
using UserInterface.Screens;

namespace UserInterface.Tutorials
{
	/// <summary>
	/// Tutorial class for tapping an action on the board.
	/// </summary>
	public class BoardRearrangeTutorial : TutorialBase<BoardRearrangeTutorial.Step>
	{

		private IngameHUDBoardRearrangeButton btnBoardRearrange;
		private Inventory inventory;
		private BoardRearrangeHelper boardRearrangeHelper;
		private IngameHUD ingameHUD;

		private int initialBoardRearrangeCount;

		/// <inheritdoc/>
		public override string ID { [MethodImpl(MethodImplOptions.NoInlining)] get; }
		/// <summary>
		/// Get-only auto-properties, separate from the lower-case fields above; reading one never
		/// reads the other.
		/// </summary>
		private IngameHUDBoardRearrangeButton BtnBoardRearrange { [MethodImpl(MethodImplOptions.NoInlining)] get; }
		private Inventory Inventory { [MethodImpl(MethodImplOptions.NoInlining)] get; }

		/// <inheritdoc/>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnStart()
		{ }

		/// <inheritdoc/>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnStop()
		{ }

		/// <inheritdoc/>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void StartStep(Step step)
		{ }

		/// <inheritdoc/>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void EndStep(Step step)
		{ }

		/// <summary>
		/// Handles the change in the amount of rearranges available.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnMovesPurchased()
		{ }

		/// <summary>
		/// Handles the booster activation.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnBoosterActivated()
		{ }

		/// <summary>
		/// Handles the booster deactivation.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnBosterDeactivated()
		{ }

		/// <summary>
		/// Steps of the tutorial
		/// </summary>
		public enum Step
		{
			/// <summary>
			/// WaitForStart is value 0 and so default(Step); later members follow declaration
			/// order.
			/// </summary>
			WaitForStart,
			ShowTapOnBooster,
			WaitForBoosterUse,
			WaitForBoosterActivation,
			WaitBoosterAnimationToEnd, //The user needs to wait for the booster animation to end to continue
			ShowBoosterReminder,
			FreePlay,
			LevelEndSequence,
			Finished
		}
	}
}
