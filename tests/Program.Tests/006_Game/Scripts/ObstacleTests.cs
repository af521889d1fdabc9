using System.Collections.Generic;
using Game.DataTables;
using Game.Scripts;
using Game.Scripts.Beaver;
using Game.Scripts.Destructible;
using Ixtarex.Engine;
using Program.Tests.GameModel;
using Xunit;

namespace Program.Tests.GameBoard
{
	/// <summary>
	/// An obstacle told to go plays its destroy clip; when that clip ends the caller hears it
	/// and the obstacle's object is gone. A russian doll starts with the item row of the tile it
	/// holds.
	/// </summary>
	[Collection("Start")]
	public class ObstacleTests
	{
		[Fact]
		public void TheEndOfTheDestroyClipCallsBackAndDestroysTheObject()
		{
			Stubs.NativeStandIn.Map(typeof(GameObject).Assembly);
			var stump = new GameObject("Stump") { Enabled = false };
			var obstacle = stump.AddComponent<Obstacle>();
			var animator = stump.AddComponent<AnimatorEvents>();
			obstacle.Animator = animator;
			stump.Enabled = true;
			var called = 0;

			obstacle.Destroy(() => called++);
			Assert.True(animator.IsPlayingClip("destroy"));
			Assert.False(stump.Destroyed);

			animator.Send(AnimatorEventArgs.ClipEnd);
			Assert.Equal(1, called);
			Assert.True(stump.Destroyed);
		}

		[Fact]
		public void AScalingItemWithoutACircleColliderTakesTheScaleOfItsHealthWhenHit()
		{
			Stubs.NativeStandIn.Map(typeof(GameObject).Assembly);
			var stone = new GameObject("Stone") { Enabled = false };
			var item = new ScalingDestructibleItem { ScaleLevels = new List<float> { 0.5f, 1f } };
			stone.AddComponent(item);

			item.Hit();

			Assert.Equal(new Vector3(0.5f, 0.5f, 0.5f), stone.LocalScale);
		}

		[Fact]
		public void ARussianDollStartsWithTheItemRowOfTheTileItHolds()
		{
			GameRun.InWorld(application =>
			{
				DataTableTests.AddTable<ItemDataTable>(application, @"[ { ""Id"": ""berry"", ""Num"": 3 } ]");
				var dollObject = GameLogicTests.NewTile(application.World, "Doll").GameObject;
				dollObject.Enabled = false;
				var doll = dollObject.AddComponent<RussianDoll>();
				doll.TileTagToSpawn = "berry";

				Assert.Null(Record.Exception(() => dollObject.Enabled = true));
				Assert.True(doll.Started);
			});
		}
	}
}
