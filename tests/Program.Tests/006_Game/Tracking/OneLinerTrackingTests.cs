using Game.CharacterSkills;
using Game.Tracking;
using Ixtarex.Engine;
using Program.Tests.GameBoard;
using Program.Tests.GameModel;
using Xunit;

namespace Program.Tests.Tracking
{
	/// <summary>
	/// The one-liner tracking hears the level's events while it is started: a skill fired on
	/// the board counts as used in the level, and the next level's start sets the count back.
	/// </summary>
	[Collection("Start")]
	public class OneLinerTrackingTests
	{
		static OneLinerTracking AddTracking(GameApplication application)
		{
			var trackingObject = new GameObject(application.World, "Tracking");
			application.World.Root.AddChild(trackingObject);
			return trackingObject.AddComponent<OneLinerTracking>();
		}

		[Fact]
		public void ASkillFiredOnTheBoardCountsAsUsed()
		{
			GameRun.InWorld(application =>
			{
				var (_, skill) = CharacterSkillTests.LoadLevelWithSkill(application, "g50hero", 1);
				var tracking = AddTracking(application);

				SkillCharge.ChargeSkill();
				skill.Prepare();

				Assert.Equal(1, tracking.SkillUsedCount);

				// The next level's start counts from nothing again.
				Game.Scripts.Events.EventManager.Instance.OnLevelStarted();
				Assert.Equal(0, tracking.SkillUsedCount);
			});
		}

		/// <summary>
		/// A move counts as made with the skill charged from the skill's charge until it is fired.
		/// </summary>
		[Fact]
		public void OnlyTheMovesMadeWhileTheSkillIsChargedCount()
		{
			GameRun.InWorld(application =>
			{
				var (logic, skill) = CharacterSkillTests.LoadLevelWithSkill(application, "g50charged", 10);
				var tracking = AddTracking(application);

				logic.Level.OnPressTile(GameLogicTests.NewTile(application.World, "Before"));
				SkillCharge.ChargeSkill();
				logic.Level.OnPressTile(GameLogicTests.NewTile(application.World, "Charged"));
				skill.Prepare();
				logic.Level.OnPressTile(GameLogicTests.NewTile(application.World, "Fired"));

				Assert.Equal(1, tracking.MovesWithSkillCharged);
			});
		}
	}
}
