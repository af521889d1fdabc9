using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Game.Items;
using Game.Tracking;
using Game.Characters;
using Game.Scripts;
using Game.Scripts.Critter;
using Game.Scripts.Events;
using Game.Scripts.TapLogic;

using Ixtarex.Engine.UI.Flash.Display;

using UserInterface.Screens;

namespace UserInterface.Tutorials
{
	/// <summary> Tutorial class for using the character skill for the first time with 6 moves induced. </summary>
	public sealed class CharacterSkillTutorial : TutorialBase<CharacterSkillTutorial.Step>
	{
		/// <summary>
		/// readonly, so it can be set only during construction and stays fixed for every step.
		/// </summary>
		readonly Game.Tutorials.TutorialABTestVersion abTestVersion;
		Clusterizer clusterizer;
		CharacterManager characterManager;
		FreeBlastTapLogic tapLogic;
		MainMenu mainMenu;
		IngameHUD ingameHUD;
		Sprite hole;

		/// <summary> Unique ID of the tutorial. </summary>
		public override string ID { [MethodImpl(MethodImplOptions.NoInlining)] get; }

		/// <summary> Steps for this tutorial. </summary>
		public enum Step
		{
			/// <summary>
			/// Value 0 and so default(Step); members follow declaration order.
			/// </summary>
			EnterMainMenu,
			WaitForLevelLoad,
			WaitForLevelStart,
			WaitForStageTransition,
			ShowMessage,
			WaitForSkillCharge,
			ShowArrowAndWaitForSkillUse,
			FreePlay,
			/// <summary>
			/// Declared before Victory, so Victory holds the higher value.
			/// </summary>
			LevelEndSequence,
			Victory,
			/// <summary>
			/// Declared last; inserting a step earlier shifts every later value.
			/// </summary>
			Finished
		}

		/// <summary> Called on AppFocusLost. Disables the tutorial when LevelLoadingScreen is displayed. </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnAppFocusLost()
		{ }

		/// <summary> Initializes a new instance of the <see cref="CharacterSkillTutorial"/> class. </summary>
		/// <param name="abTestVersion"> The AB test version </param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public CharacterSkillTutorial(Game.Tutorials.TutorialABTestVersion abTestVersion)
		{ }

		/// <summary> Starts the specified step. </summary>
		/// <param name="step"> The step to start </param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void StartStep(Step step) {}

		/// <summary> Shows the arrow that points to the btnSkill and wait for its removal from stage. </summary>
		/// <param name="sender"> The object that triggered the event. </param>
		/// <param name="e"> Event arguments </param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void ShowArrowAndWaitForSkillUseIngameHUDRemovedFromStage(object sender, EventArgs e) {}

		/// <summary> Ends the specified step. </summary>
		/// <param name="step"> The step to end. </param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void EndStep(Step step) {}

		/// <summary> Handles the Cluster collected Event. </summary>
		/// <param name="cluster"> The cluster that was collected. </param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void ClusterCollected(Cluster cluster) {}

		/// <summary> Handles the btnStart touch inputs. </summary>
		/// <param name="sender"> The object that triggered the event </param>
		/// <param name="touchEvent"> Touch event arguments </param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void BtnStart_TouchTap(object sender, TouchEventArgs touchEvent)
		{ }

		/// <summary> On Move to Victory, hide the arrow, if it is visible. </summary>
		/// <param name="sender"> The object that triggered the event. </param>
		/// <param name="e"> Event arguments </param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void OnMoveToVictory(object sender, LevelFinishedEventArgs e)
		{ }

		/// <summary> Called when level intro is loaded. </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void OnLevelIntroLoaded(string obj) {}

		/// <summary> Skips the tutorial and removes the listeners added. </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void SkipTutorial()
		{ }
	}
}
