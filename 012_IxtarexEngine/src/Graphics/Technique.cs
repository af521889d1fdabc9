using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.Graphics
{
    /// <summary>
    /// Internal, so only code in this assembly can create or use it.
    /// </summary>
    class Technique
    {
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Technique()
		{

		}

		/// <summary>
		/// The technique's passes, by index.
		/// </summary>
		public List<int> Passes { get; } = new List<int>();
    }
}
