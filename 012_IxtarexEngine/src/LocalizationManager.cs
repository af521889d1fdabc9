using System.Runtime.CompilerServices;
using Ixtarex.Logs;
using Ixtarex.Sequences;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
	/// <summary>
	/// It is internal, so only this assembly can create one.
	/// </summary>
	internal class LocalizationManager
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public LocalizationManager()
		{
		}
	}
}
