using System.Collections.Generic;
using Game.Scripts.TenLevelChallengePianoFeature;
using Ixtarex.Engine;
using Xunit;

namespace Program.Tests.GameBoard
{
	/// <summary>
	/// The piano character's animation events reach the game: the audio key plays its sound,
	/// the jump events move the character on, and nothing arrives once the handler has stopped.
	/// </summary>
	public class CharacterEventHandlerTests
	{
		public CharacterEventHandlerTests()
		{
			Stubs.NativeStandIn.Map(typeof(GameObject).Assembly);
		}

		[Fact]
		public void AnimatorEventsGoToTheAudioOrTheJumpWhileTheHandlerRuns()
		{
			var character = new GameObject("Character") { Enabled = false };
			var animator = character.AddComponent<AnimatorEvents>();
			var handler = character.AddComponent<CharacterEventHandler>();
			var heard = new List<string>();
			handler.Animator = animator;
			handler.EventKey = "sfx";
			handler.JumpStartedEventName = "jump";
			handler.JumpEndingEventName = "land";
			handler.OnPlayAudio = heard.Add;
			handler.OnJumpStarted = () => heard.Add("started");
			handler.OnJumpEnding = () => heard.Add("ending");

			character.Enabled = true;
			animator.Send("sfx");
			animator.Send("jump");
			animator.Send("other");
			animator.Send("land");
			Assert.True(character.RemoveComponent(handler));
			animator.Send("sfx");

			Assert.Equal(new[] { "sfx", "started", "ending" }, heard);
		}
	}
}
