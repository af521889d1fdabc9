/*
 * Declares a light probe cloud as a PointCloudFieldComponent over LightProbe items that also
 * implements IIrradianceProvider and IFastAccess. It also declares the LightProbe item type, which
 * holds one IrradiancePoint. A probe's point can be assigned through the write-only Point setter,
 * and Read takes a BinaryReader.
 */
using Ixtarex.Aspects;
using System.Collections.Generic;

namespace Ixtarex.Engine 
{
	[ComponentAttribute("Graphics/Lighting/Light Probe Cloud", false)]
	public class LightProbeCloudComponent : PointCloudFieldComponent<LightProbe>, IIrradianceProvider, IFastAccess
	{
		private Ixtarex.Engine.Irradiance.IrradiancePoint outputPoint;

		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public LightProbeCloudComponent() {}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value) {}
	}

	public class LightProbe
	{
		private Ixtarex.Engine.Irradiance.IrradiancePoint point;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public LightProbe() {}

		 
		/// <summary>
		/// The setter stores the reference as given, so a null IrradiancePoint is kept.
		/// </summary>
		public Ixtarex.Engine.Irradiance.IrradiancePoint Point
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set { point = value; }
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Read(System.IO.BinaryReader reader) {}
	}
}
