using Game.CharacterSkills;
using Game.Tracking;
using Ixtarex.Engine;
using Program.Tests.GameBoard;
using Program.Tests.GameModel;
using Xunit;

namespace Program.Tests.Tracking
{
	/// <summary>
	/// G50: the one-liner tracking hears the level's events while it is started: a skill fired on
	/// the board counts as used in the level, and the next level's start sets the count back.
	/// </summary>
	[Collection("Start")]
	public class OneLinerTrackingTests
	{
		[Fact]
		public void ASkillFiredOnTheBoardCountsAsUsed()
		{
			GameRun.InWorld(application =>
			{
				var (_, skill) = CharacterSkillTests.LoadLevelWithSkill(application, "g50hero", 1);
				var trackingObject = new GameObject(application.World, "Tracking");
				application.World.Root.AddChild(trackingObject);
				var tracking = trackingObject.AddComponent<OneLinerTracking>();

				SkillCharge.ChargeSkill();
				skill.Prepare();

				Assert.Equal(1, tracking.SkillUsedCount);

				// The next level's start counts from nothing again.
				Game.Scripts.Events.EventManager.Instance.OnLevelStarted();
				Assert.Equal(0, tracking.SkillUsedCount);
			});
		}
	}
}
