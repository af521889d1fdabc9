using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Game.Scripts;
using Game.Scripts.Critter;
using Game.Scripts.TapLogic;
using Game.Tracking;
using Ixtarex.Engine;
using Ixtarex.Logs;
using static Ixtarex.Engine.Resources;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Screens;
using Cluster = Game.Scripts.TapLogic.Cluster;

namespace UserInterface.Tutorials
{
	/// <summary>
	/// Tutorial class that introduces the bunny.
	/// </summary>
	public class BunnyTutorial : TutorialBase<BunnyTutorial.Step>
	{
		private FreeBlastTapLogic tapLogic;

		private Sprite hole;
		/// <summary>
		/// Holds a single critter, so only the latest hit is tracked, while CurrentCritters holds
		/// all of them.
		/// </summary>
		private Critter currentlyHitCritter;

		/// <inheritdoc/>
		public override string ID { [MethodImpl(MethodImplOptions.NoInlining)] get; }

		/// <inheritdoc />
		[MethodImpl(MethodImplOptions.NoInlining)]
		public BunnyTutorial() : base()
		{
		}

		/// <summary>
		/// Get-only and protected: subclasses can change the list's contents but cannot replace the
		/// list.
		/// </summary>
		protected List<Critter> CurrentCritters { [MethodImpl(MethodImplOptions.NoInlining)] get; }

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
		protected override void StartStep(Step step) {
			// step.ToString() logs the member name, so renaming a Step member changes these IN and
			// OUT lines.
			Log.Debug("BunnyTutorial " + step.ToString() + " IN");
		}

		/// <summary>
		/// Handles the destruction of a bunny.
		/// </summary>
		/// <param name="obj">The component that is being destroyed</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void BunnyDestroying(Ixtarex.Engine.Component obj)
		{ }

		/// <inheritdoc/>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void EndStep(Step step) {
			// Same format as the IN line in StartStep, so each step's start and end can be matched
			// in the log.
			Log.Debug("BunnyTutorial " + step.ToString() + " OUT");
		}

		/// <summary>
		/// Shows a tutorial-message containing the tapOnCircles translated text
		/// </summary>
		/// <param name="textID">The id of the text the show</param>
		/// <param name="highlightTileStep">States that the tile with highlightTileStep should be hightlighted</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowTapOnBalls(string textID, int highlightTileStep)
		{ }

		/// <summary>
		/// Shows a tutorial-message containing the given token and a bunny image
		/// </summary>
		/// <param name="textID">The id of the text to show</param>
		/// <param name="tag">The tag that should be shows</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowMessageWithBunny(string textID, string tag)
		{ }

		/// <summary>
		/// Handles the Cluster collected Event.
		/// </summary>
		/// <param name="cluster">The cluster that was collected</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ClusterCollected(global::Game.Scripts.TapLogic.Cluster cluster)
		{ }

		/// <summary>
		/// Gets called when a Bunny got hit.
		/// </summary>
		/// <param name="critter">The Critter that was hit.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void BunnyGotHit(Critter critter)
		{ }

		/// <summary>
		/// Gets called when a Bunny jumped.
		/// </summary>
		/// <param name="critter">The Critter that jumped.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void BunnyJumped(Critter critter)
		{ }

		/// <summary>
		/// Steps of the tutorial
		/// </summary>
		public enum Step
		{
			/// <summary>
			/// The first member is default(Step); values follow declaration order.
			/// </summary>
			WaitForFirstStageTransition,
			ShowTapOnBalls,
			WaitForJump,
			ShowMessageAfterTap,
			ShowTapOnBallsSecond,
			WaitForSecondStageTransition,
			WaitForThirdStageTransition,
			WaitForStageTransition,
			ShowMessageWithJellies,
			/// <summary>
			/// Hitting and not hitting get separate wait steps, once for the first bunny and again
			/// for the second.
			/// </summary>
			WaitForHittingBunny,
			WaitForNotHittingBunny,
			ShowReminderMessage,
			WaitForHittingSecondBunny,
			WaitForNotHittingSecondBunny,
			ShowSecondReminderMessage,
			FreePlay,
			LevelEndSequence,
			Finished
		}
	}
}
