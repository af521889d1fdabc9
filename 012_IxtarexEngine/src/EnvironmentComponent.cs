using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Placed above the IBL probes of a scene: each probe adds itself to the nearest one above it
	/// when it activates and removes itself when it deactivates. The probes are handed on to the
	/// world's IBL manager, which blends them.
	/// </summary>
	[Component("Graphics/Lighting/Environment")]
	public class EnvironmentComponent : Component
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddProbe(IBLProbeComponent probe)
		{
			World?.Root?.FindComponent<IBLManagerComponent>()?.RegisterProbe(probe);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemoveProbe(IBLProbeComponent probe)
		{
			World?.Root?.FindComponent<IBLManagerComponent>()?.UnregisterProbe(probe);
		}
	}
}
