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
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ISystem.OnUpdate(double dt)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ISystem.OnDestroy()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void LoadMacro(Sequences.Blocks.MacroBlock macroBlock, string filePath, Sequence sequence, Func<SizeF> resizeFunction)
		{
		}
		#endregion
	}

	#endregion
}
