using System.Linq;
using Ixtarex.Sequences;
using Ixtarex.Sequences.Blocks;
using Program.Tests.GameModel;
using Program.Tests.Sequences;
using Xunit;

namespace Program.Tests.Engine
{
	/// <summary>
	/// The sequence system, which the start creates, is the game the sequences load their macros
	/// through.
	/// </summary>
	public class SequenceSystemTests
	{
		[Fact]
		public void TheStartsSequenceSystemLoadsAMacroFromItsFile()
		{
			var macro = new MacroBlock();
			var sequence = new Sequence();
			sequence.AddBlock(macro);
			var path = SequenceRunTests.WriteFile(@"<Sequence>
  <Block type='Event' id='start' EventName='Start'/>
  <Block type='Tracker' id='done'/>
  <Link id='1' source='start.Out' target='done.In'/>
</Sequence>");
			GameRun.InWorld(application => Assert.IsAssignableFrom<IGame>(Sequence.GameInterface).LoadMacro(macro, path, sequence, null));

			Assert.Null(Sequence.GameInterface);
			Assert.Equal(new[] { "start", "done" }, macro.MacroizedBlocks.Select(block => block.Id));
			// The link leading out of the macro's event is the holding sequence's too.
			Assert.Equal(macro.Sequence.Links, sequence.Links.Where(link => link != null));
		}
	}
}
