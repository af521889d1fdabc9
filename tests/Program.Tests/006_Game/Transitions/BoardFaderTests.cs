using System.Reflection;
using Game.BoardEffects;
using Game.Scripts;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Program.Tests.UI;
using Xunit;

namespace Program.Tests.Transitions
{
	/// <summary>
	/// The board fader darkens the tiles while a skill is used and restores them after; each
	/// fade of a channel replaces the one running on it, on the tweens' shared clock.
	/// </summary>
	public class BoardFaderTests
	{
		[Fact]
		public void ARestoreReplacesTheDarkeningStillRunningOnTheTiles()
		{
			Stubs.NativeStandIn.Map(typeof(GameObject).Assembly);
			// The board not started: only the tiles' channel is driven here.
			var fader = new GameObject("Board") { Enabled = false }.AddComponent<BoardFader>();
			var level = (Level)typeof(BoardFader).GetField("level", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(fader);

			fader.DarkenTiles(0.3f, 0.2f);
			fader.RestoreTiles(0f);
			SharedClock.Run(30);

			Assert.Equal(1f, level.TileOpacity);
		}

		[Fact]
		public void ABoardWithoutALevelEdgeStartsAndStopsWithItsTilesRestored()
		{
			Stubs.NativeStandIn.Map(typeof(GameObject).Assembly);
			var board = new GameObject("Board") { Enabled = false };
			var fader = board.AddComponent<BoardFader>();
			var level = (Level)typeof(BoardFader).GetField("level", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(fader);

			board.Enabled = true;
			fader.DarkenTiles(0.3f, 0.2f);
			SharedClock.Run(30);
			board.Destroy();
			SharedClock.Run(30);

			Assert.Equal(1f, level.TileOpacity);
		}
	}
}
