using System;
using System.Drawing;

namespace Ixtarex.Sequences
{
	/// <summary>
	/// The game that runs the sequences: it loads a macro block's sequence from its file.
	/// </summary>
	public interface IGame
	{
		void LoadMacro(Blocks.MacroBlock macroBlock, string filePath, Sequence sequence, Func<SizeF> resizeFunction);
	}
}
