/*
 * Declares a scriptable linear light as a LightComponent with write-only start and end positions
 * and a tube radius, plus an explicit IFastAccess implementation backed by a static token map.
 */
using Ixtarex.Aspects;
using Ixtarex.Sequences;
using System.Collections.Generic;

namespace Ixtarex.Engine 
{
    [ScriptableAttribute]
    [ComponentAttribute("Graphics/Lighting/Linear Light", false)]
	public class LinearLightComponent : LightComponent, IFastAccess
	{
		private float tubeRadius;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public LinearLightComponent() {}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public LinearLightComponent(System.IntPtr sceneNode) {}

		/// <summary>
		/// Both endpoints are write-only Vector3 settings, assigned independently of each other and
		/// of the tube radius.
		/// </summary>
		public Vector3 StartPosition
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set {}
		}

		public Vector3 EndPosition
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set {}
		}

		/// <summary>
		/// The setter copies the value straight into tubeRadius with no clamping, so a zero or
		/// negative radius is stored as given.
		/// </summary>
		public float TubeRadius
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set { tubeRadius = value; }
		}


		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value) {}
	}
}
