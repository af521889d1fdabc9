using Game.Components;
using Ixtarex.Engine;
using Xunit;

namespace Program.Tests.GameBoard
{
	/// <summary>
	/// The board takes no tap while a block is open (InputBlockScope on the level's
	/// InputHandler, or on all handlers), and each block ends once.
	/// </summary>
	[Collection("Start")]
	public class InputBlockTests
	{
		public InputBlockTests()
		{
			Stubs.NativeStandIn.Map(typeof(GameObject).Assembly);
		}

		[Fact]
		public void ABlockHoldsItsHandlerOrAllUntilEveryOpenBlockHasEnded()
		{
			var level = new GameObject("Level");
			var board = level.AddComponent<InputHandler>();
			var other = new GameObject("Other").AddComponent<InputHandler>();

			var first = new InputBlockScope(board);
			var second = new InputBlockScope(board);
			Assert.True(board.IsBlocked);
			Assert.False(other.IsBlocked);

			first.Dispose();
			first.Dispose();
			Assert.True(board.IsBlocked);
			second.Leave();
			Assert.False(board.IsBlocked);

			using (InputBlockScope.Get())
			{
				Assert.True(board.IsBlocked);
				Assert.True(other.IsBlocked);
			}
			Assert.False(board.IsBlocked);
			Assert.False(other.IsBlocked);

			var lifted = new InputBlockScope(board) { IsBlocked = false };
			Assert.False(board.IsBlocked);
			lifted.IsBlocked = true;
			Assert.True(board.IsBlocked);
			lifted.Dispose();
			Assert.False(board.IsBlocked);
		}
	}
}
