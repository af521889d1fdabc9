using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Sequences.Blocks
{
	/// <summary>
	/// A block standing for a group of blocks (macroized), which form an inner sequence.
	/// </summary>
	[SequenceBlock("Macro", "Macro")]
	public class MacroBlock : ActionBlock
	{
		readonly Dictionary<int, int> connectionIndexes = new Dictionary<int, int>();

		public MacroBlock()
		{
			Sequence = new Sequence();
		}

		public Sequence Sequence { get; private set; }

		public IEnumerable<Block> MacroizedBlocks => Sequence.Blocks.Where(block => block != null);

		/// <summary>
		/// Publishes connection number connectionIndex of the inner blocks as this macro's
		/// connection number macroConnectionIndex.
		/// </summary>
		public void SetNewMacroizedBlocksConnectionIndex(int connectionIndex, int macroConnectionIndex)
		{
			connectionIndexes[connectionIndex] = macroConnectionIndex;
		}

		/// <summary>
		/// The inner connection that one of this macro's connections stands for.
		/// </summary>
		public Connection MacroizedConnection(Connection connection)
		{
			var index = ConnectionsList.IndexOf(connection);
			var inner = MacroizedBlocks.SelectMany(block => block.Connections).ToList();
			foreach (var pair in connectionIndexes)
				if (pair.Value == index && pair.Key < inner.Count)
					return inner[pair.Key];
			return null;
		}

		/// <summary>
		/// Names a property of the macro after the block that feeds it.
		/// </summary>
		public void UpdatePropertyName(SequenceProperty property, Link link, string name)
		{
			property.Name = name;
		}
	}
}
