/*
 * A reflection probe that remembers one VolumeComponent, assigned through the set-only
 * InfluenceVolume property, which forwards to SetInfluenceVolume.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	[Component("Graphics/Lighting/IBL Reflection Probe", false)]
	[KeepInHeadlessMode(false)]
	public partial class IBLReflectionProbeComponent : IBLProbeComponent
	{
		/// <summary>
		/// Holds the last volume assigned, null until set; each assignment replaces it.
		/// </summary>
		VolumeComponent volume;
		
		[Category("Influence")]
		public VolumeComponent InfluenceVolume { [MethodImpl(MethodImplOptions.NoInlining)] set => SetInfluenceVolume(value); }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IBLReflectionProbeComponent()
		{
		}

		/// <summary>
		/// The volume within which the probe's reflection applies.
		/// </summary>
		private void SetInfluenceVolume(VolumeComponent value)
		{
			volume = value;
		}
	}
}
