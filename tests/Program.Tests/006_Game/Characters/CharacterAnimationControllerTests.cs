using Game.Characters.Animators;
using Ixtarex.Engine;
using Program.Tests.GameModel;
using Program.Tests.LevelEnd;
using Xunit;

namespace Program.Tests.Characters
{
	/// <summary>
	/// E01: an object made on the game thread, by a caller that waits there for it, from a template
	/// not yet loaded.
	/// </summary>
	[Collection("Start")]
	public class CharacterAnimationControllerTests
	{
		[Fact]
		public void TheFlyersEndEffectIsMadeFromItsTemplateNotYetLoadedUnderTheCharacter()
		{
			GameRun.InWorld(application =>
			{
				var character = new GameObject(application.World, "Character") { Enabled = false };
				var controller = character.AddComponent<CharacterAnimationController>();
				controller.SkillTemplateName.EndVfxKey = LevelEndSequenceTests.WriteTemplate("EndVfx");

				controller.OnFlyerEnd();

				Assert.Equal("EndVfx", Assert.Single(character.Children).Name);
			});
		}
	}
}
