using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Ixtarex.Logs;
using Ixtarex.Sequences;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	#region System

	[DependsOn(typeof(ComponentAssemblies))]
	internal partial class SequenceSystem : ISystem, IGame
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Preserve]
		public SequenceSystem()
		{

		}

        #region ISystem implementation

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ISystem.OnCreate()
		{
			// The sequences reach the game that runs them through their game interface.
			Sequence.GameInterface = this;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ISystem.OnUpdate(double dt)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ISystem.OnDestroy()
		{
			if (Sequence.GameInterface == this)
				Sequence.GameInterface = null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		/// <summary>
		/// Loads the macro's own sequence from its file; the sequence holding the macro takes the
		/// links leading out of the macro's events. Nothing is drawn here, so nothing is resized.
		/// </summary>
		public void LoadMacro(Sequences.Blocks.MacroBlock macroBlock, string filePath, Sequence sequence, Func<SizeF> resizeFunction)
		{
			SequenceLoader.Load(macroBlock.Sequence, filePath);
			sequence?.PopulateFromMacroBlock(macroBlock);
		}
		#endregion
	}

	#endregion
}
