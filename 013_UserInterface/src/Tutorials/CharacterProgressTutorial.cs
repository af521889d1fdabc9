using System.Runtime.CompilerServices;
using Game.Characters;
using Game.Scripts.Events;
using Game.Tracking;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Screens;

namespace UserInterface.Tutorials
{
	/// <summary>
	/// Tutorial class that is triggered first time a character is unlocked via progress booster
	/// </summary>
	public class CharacterProgressTutorial : TutorialBase<CharacterProgressTutorial.Step>
	{
		MainMenu mainMenu;

		/// <inheritdoc />
		public override string ID { [MethodImpl(MethodImplOptions.NoInlining)] get; }

		/// <inheritdoc/>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void StartStep(Step step) {}

		/// <inheritdoc/>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void EndStep(Step step) {}

		/// <summary>
		/// Called when the player touch tapped on arrow
		/// Starts tutorial when he tapped on the arrow
		/// </summary>
		/// <param name="sender"> Player tapped on the screen</param>
		/// <param name="touchEvent"> The touch event args</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void CharacterUnlockProgressTutorial_TouchTap(object sender, TouchEventArgs touchEvent) {}

		/// <summary>
		/// Constructor
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public CharacterProgressTutorial() {}

		/// <summary>
		/// Conditions for the tutorial
		/// </summary>
		public class Condition : TutorialCondition
		{
			/// <inheritdoc/>
			[MethodImpl(MethodImplOptions.NoInlining)]
			protected override void RegisterEvents() {}

			/// <inheritdoc/>
			[MethodImpl(MethodImplOptions.NoInlining)]
			protected override void UnregisterEvents() {}

			/// <summary>
			/// Called when the player it's entering the main menu
			/// Checks for pending character notifications to play its animation
			/// </summary>
			/// <param name="args">The enter main menu event info</param>
			[MethodImpl(MethodImplOptions.NoInlining)]
			void EnterMainMenu(EnterMainMenuEventArgs args) {}
		}

		/// <summary>
		/// Steps
		/// </summary>
		public enum Step
		{
			/// <summary>
			/// Value 0 and so default(Step); the trailing comments give each step's role.
			/// </summary>
			WaitForStart, //Condition for skip animation step
			WaitForAnimation, // Play character unlocked animation
			ShowTapHand, //Play tap hand animation
			/// <summary>
			/// Declared last, so adding a step before it shifts its value.
			/// </summary>
			Finished
		}
	}
}
