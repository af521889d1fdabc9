/*
 * Declares a scriptable spot light as a LightComponent with write-only outer and inner cone angles
 * and a soft shadow radius, grouped under the Spot Light category. It also has an explicit
 * IFastAccess implementation backed by a static token map.
 */
using Ixtarex.Aspects;
using Ixtarex.Sequences;
using System.Collections.Generic;

namespace Ixtarex.Engine 
{
    [ScriptableAttribute]
    [ComponentAttribute("Graphics/Lighting/Spot Light", false)]
	public class SpotLightComponent : LightComponent, IFastAccess
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public SpotLightComponent() {}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public SpotLightComponent(System.IntPtr sceneNode) {}

		/// <summary>
		/// Both angles are Angle values set independently, so nothing here keeps the inner angle
		/// within the outer one.
		/// </summary>
		[System.ComponentModel.Category("Spot Light")]
		public Angle OuterConeAngle
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set {}
		}

		[System.ComponentModel.Category("Spot Light")]
		public Angle InnerConeAngle
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set {}
		}

		[System.ComponentModel.Category("Spot Light")]
		public float SoftShadowRadius
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set {}
		}


		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		/// <summary>
		/// Implemented explicitly, so SetFastValue is reachable only through an IFastAccess
		/// reference.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value) {}
	}
}
