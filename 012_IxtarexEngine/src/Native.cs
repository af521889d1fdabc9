using System.Collections.Concurrent;

namespace Ixtarex.Engine
{
	internal static class Native
	{
		/// <summary>
		/// "__Internal" makes P/Invoke resolve symbols in the main executable, not a separate
		/// library.
		/// </summary>
		public const string DllName = "__Internal";
	}
}
