using System.Runtime.CompilerServices;
using Game.Scripts;

using Ixtarex.Engine.UI.Flash.Display;

using Manhattan;
using UserInterface.Screens;

namespace UserInterface.Tutorials
{
	/// <summary>
	/// Tutorial class that starts on pre-game when selecting a character and teach the player to swipe the character list.
	/// </summary>
	public class CharacterSelectorTutorial : TutorialBase<CharacterSelectorTutorial.Step>
	{
		/// <summary>
		/// Set to 0 in the constructor, so each new instance starts from the first entry of the
		/// character list.
		/// </summary>
		private int selectedIndex;

		/// <inheritdoc/>
		public override string ID { [MethodImpl(MethodImplOptions.NoInlining)] get; }

		/// <summary>
		/// Gets the character list.
		/// </summary>
		/// <returns>The character list.</returns>
		private MovieClip CharacterList { [MethodImpl(MethodImplOptions.NoInlining)] get; }

		/// <summary>
		/// Gets the collection controller.
		/// </summary>
		/// <returns>The collection controller.</returns>
		private CollectionController CollectionController { [MethodImpl(MethodImplOptions.NoInlining)] get; }

		/// <inheritdoc/>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void StartStep(Step step)
		{ }

		/// <summary>
		/// Called when there is a change in the current collection.
		/// </summary>
		/// <param name="centerIndex">The index of the collection that is currently in the center</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CollectionControllerValueChanged(int centerIndex)
		{ }

		/// <inheritdoc/>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void EndStep(Step step)
		{ }

		/// <summary>
		/// Initializes a new instance of the <see cref="CharacterSelectorTutorial"/> class.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public CharacterSelectorTutorial()
		{ selectedIndex = 0; }

		/// <summary>
		/// Conditions for this tutorial
		/// </summary>
		public class Condition : TutorialLevelCondition
		{
			/// <inheritdoc/>
			[MethodImpl(MethodImplOptions.NoInlining)]
			protected override void OnLevelIntroLoaded(string levelId)
			{ }
		}

		/// <summary>
		/// Tutorial steps
		/// </summary>
		public enum Step
		{
			/// <summary>
			/// Value 0 and so default(Step): an unset step reads as ShowSwipe.
			/// </summary>
			ShowSwipe,
			/// <summary>
			/// ShowSwipe is the only step before Finished.
			/// </summary>
			Finished
		}
	}
}
