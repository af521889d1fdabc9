/*
 * Static holder for one Assembly reference, with load, unload and game-assembly generation entry
 * points; the last takes an optional manage flag.
 */
using System.Reflection;

namespace Ixtarex.Util
{
	public static class EngineAssemblyAccessor
	{		
		private static Assembly engineAssembly;
		
		public static void LoadAssembly()  {}

        public static void UnloadAssembly() {}

		public static void StartGeneratingGameAssemblies(bool manageAssembly = false) {}		
	}

}
