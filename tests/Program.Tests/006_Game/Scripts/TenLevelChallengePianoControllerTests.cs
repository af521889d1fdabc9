/*
 * Builds a ten-level challenge piano by hand and checks that scoring from 1 to 3 walks the
 * character to the key of score 3. The keys with their tint pairs, the movement with its two
 * transition selectors, the walk controller, the feature and the colouring are all wired together
 * before the controller is initialised.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Game.Scripts;
using Game.Scripts.TenLevelChallengePianoFeature;
using Ixtarex.Engine;
using Xunit;

namespace Program.Tests.GameBoard
{
	/// <summary>
	/// The ten-level challenge's piano walks its character on to the key of the score reached.
	/// </summary>
	public class TenLevelChallengePianoControllerTests
	{
		public TenLevelChallengePianoControllerTests()
		{
			Stubs.NativeStandIn.Map(typeof(GameObject).Assembly);
		}

		/// <summary>
		/// A piano of three keys one apart, its character on the first key, its keys tinted by
		/// two objects each and its walk's transitions naming the transform property each
		/// animates, as the challenge's screen holds them.
		/// </summary>
		[Fact]
		public async Task ScoringToTheNextScoreWalksTheCharacterToThatScoresKey()
		{
			var keys = new List<GameObject>();
			var colours = new List<PianoKeyColor>();
			// Key i sits at x = i, so the three keys lie at x 0, 1 and 2, one apart.
			for (int i = 0; i < 3; i++)
			{
				var key = new GameObject("Key" + i);
				key.Transform.Position = new Vector3(i, 0, 0);
				keys.Add(key);
				var colour = key.AddComponent<PianoKeyColor>();
				colour.DefaultKey = new GameObject("Default" + i);
				colour.ColoredKey = new GameObject("Colored" + i);
				colours.Add(colour);
			}
			// The piano and the character are built disabled and are never enabled in this test.
			var piano = new GameObject("Piano") { Enabled = false };
			var character = new GameObject("Character") { Enabled = false };
			var handler = character.AddComponent<CharacterEventHandler>();
			handler.Animator = character.AddComponent<AnimatorEvents>();
			var movement = piano.AddComponent<Movement>();
			movement.KeyPositions = keys;
			var positions = piano.AddComponent<PositionTransitioningSelector>();
			// Each transition selector holds a single entry covering the range 1 to 3, keyed by
			// the transform property it animates.
			positions.AllComponentByRange = new List<ComponentByRange<PositionTransitioning>>
			{
				new ComponentByRange<PositionTransitioning> { Range = new Range<int>(1, 3), Component = new PositionTransitioning { Settings = new PositionTransitioningSettings { Key = "localPosition" } } }
			};
			movement.PositionTransitioningSelector = positions;
			var scales = piano.AddComponent<ScaleTransitioningSelector>();
			scales.AllComponentByRange = new List<ComponentByRange<ScaleTransitioning>>
			{
				new ComponentByRange<ScaleTransitioning> { Range = new Range<int>(1, 3), Component = new ScaleTransitioning { Settings = new ScaleTransitioningSettings { Key = "localScale" } } }
			};
			movement.ScaleTransitioningSelector = scales;
			var sequences = piano.AddComponent<AnimationSequenceSelector>();
			// The sequence selector gets an empty list rather than none.
			sequences.AllComponentByRange = new List<ComponentByRange<AnimationSequence>>();
			var walk = piano.AddComponent<CharacterMovementController>();
			walk.Movement = movement;
			walk.AnimationSequenceSelector = sequences;
			var feature = piano.AddComponent<PianoFeature>();
			feature.CharacterMovementController = walk;
			feature.CharacterEventHandler = handler;
			var coloring = piano.AddComponent<PianoKeyColoring>();
			coloring.PianoColoredKeys = colours;
			var controller = piano.AddComponent<TenLevelChallengePianoController>();
			controller.PianoFeature = feature;
			controller.PianoKeyColoring = coloring;

			// The controller starts at score 1 and is moved to score 3, and the awaited result
			// must be true.
			controller.Init(1);
			Assert.True(await controller.ScoreToNext(3));

			// Score 3 lands on the third key, which the walk records as index 2.
			Assert.Equal(2, walk.JumpToKeyPositionIndex);
		}
	}
}
