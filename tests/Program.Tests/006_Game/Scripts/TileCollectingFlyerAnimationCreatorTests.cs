using System.IO;
using Game.Animation.FlyerAnimator;
using Game.Flyer;
using Game.Scripts.Events;
using Game.Scripts.TileActions.FlyerCreators;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Program.Tests.GameModel;
using Xunit;

namespace Program.Tests.GameBoard
{
	/// <summary>
	/// A tile being collected sends an objective flyer from the scene the flyer creator is in.
	/// </summary>
	[Collection("Start")]
	public class TileCollectingFlyerAnimationCreatorTests
	{
		/// <summary>
		/// The creator sits in a scene under its root, with the flyer's template written where the
		/// template manager reads it; its object is hidden and shown again, which activates it.
		/// </summary>
		[Fact]
		public void ATileBeingCollectedPutsAnObjectiveFlyerUnderTheScenesRoot()
		{
			GameRun.InWorld(application =>
			{
				var world = application.World;
				var events = new GameObject(world, "Events");
				world.Root.AddChild(events);
				var eventManager = events.AddComponent<EventManager>();
				var scene = new GameObject(world, "Scene");
				world.Root.AddChild(scene);
				scene.AddComponent<RootScene>();
				var goal = new GameObject(world, "Goal");
				scene.AddChild(goal);
				var template = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".tx");
				new TObject(new TValue(TNode.TypeName, typeof(GameObject).FullName), new TValue("Name", "Flyer")).Save(template);
				goal.AddComponent<TileCollectingFlyerAnimationCreator>().FlyerParameters = new FlyerParameters
				{
					FlyerTemplateName = template,
					EndWorldPosition = new FlyerPosition(new Vector3(1f, 0f, 0f)),
					FlyDuration = 1f
				};
				goal.Enabled = false;
				goal.Enabled = true;

				eventManager.NotifyTileBeingCollected(GameLogicTests.NewTile(world, "Leaf"));

				Assert.NotNull(scene.Find("Objective Flyer"));
			});
		}
	}
}
