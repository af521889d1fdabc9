using Ixtarex.Util;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Created after ComponentAssemblies. PerformanceOptionSystem declares a dependency on it, so
	/// it comes first.
	/// </summary>
	[DependsOn(typeof(ComponentAssemblies))]
	internal class SystemLoader : ISystem
	{
        #region Public methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Preserve]
        public SystemLoader()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
		void ISystem.OnCreate()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ISystem.OnDestroy()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ISystem.OnUpdate(double dt)
		{
		}

        #endregion
	}
}
