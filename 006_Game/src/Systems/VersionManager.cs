/*
 * A system that does no work in any lifecycle call. It only holds the gold switcher file name and
 * IsGoldVersion, which has no setter and is initialised false, so it always reads false.
 */
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.CaptainPlanet;
using System.Runtime.CompilerServices;

namespace Game.Systems
{
	[DependsOf(typeof(CaptainPlanet))]
	public class VersionManager : ISystem
	{
		private static string GoldSwitcherFileName { [MethodImpl(MethodImplOptions.NoInlining)] get; } = "goldVersionSwitcher.json";

		public static bool IsGoldVersion { [MethodImpl(MethodImplOptions.NoInlining)] get; } = false;

		#region ISystem implementation

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ISystem.OnCreate()
		{}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ISystem.OnDestroy()
		{}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ISystem.OnUpdate(double dt)
		{}

		#endregion
	}
}
