using System.Runtime.CompilerServices;

namespace XamariniOSLauncher
{
	class Program
	{
		/// <summary>
		/// Kept from inlining, and its empty body means startup does nothing.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		static void Main (string[] args)
		{
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public Program ()
		{
		}
	}
}
