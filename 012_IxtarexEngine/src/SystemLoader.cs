using Ixtarex.Util;
using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Created after ComponentAssemblies. PerformanceOptionSystem declares a dependency on it, so
	/// it comes first. It adds the systems that the game assemblies declare; the engine's own
	/// systems (namespace Ixtarex.Engine) are added by GameApplication.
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
			var systemTypes = ComponentAssemblies.Assemblies
				.SelectMany(assembly => assembly.GetTypes())
				.Where(type => typeof(ISystem).IsAssignableFrom(type) && type.IsClass && !type.IsAbstract && !type.ContainsGenericParameters)
				.Where(type => type.Namespace == null || !type.Namespace.StartsWith("Ixtarex.Engine", StringComparison.Ordinal))
				.Where(type => type.GetConstructor(Type.EmptyTypes) != null);
			foreach (var type in systemTypes)
				GameApplication.Instance.AddSystem(type);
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
