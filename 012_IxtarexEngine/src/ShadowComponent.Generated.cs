/*
 * Declares a shadow component with radius, softness and ambient radius settings, a material
 * parameter handle for each of these and for position, and bookkeeping for a shadower index and
 * limit. ShadowRadius, ShadowSoftness and AmbientShadowRadius store their float straight into a
 * backing field. The shadower count is static and shared by every instance, while the index and
 * the maximum belong to each component.
 */
using Ixtarex.Aspects;
using System.Collections.Generic;

namespace Ixtarex.Engine 
{
    [ComponentAttribute("Graphics/Lighting/ShadowComponent", false)]
	public class ShadowComponent : Component, IFastAccess
	{
		private float shadowRadius;
		private float shadowSoftness;
		private float ambientShadowRadius;
		private IMaterialParameter shadowPositionParam;
		private IMaterialParameter shadowRadiusParam;
		private IMaterialParameter shadowSoftnessParam;
		private IMaterialParameter ambientRadiusParam;
		private int shadowersMax;
		/// <summary>
		/// Static, so one count is shared by all ShadowComponent instances, unlike the per-instance
		/// shadowersMax and shadowerIndex.
		/// </summary>
		private static int shadowersCount;
		private int shadowerIndex;

		public Vector3 ShadowOffset
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set {}
		}

		/// <summary>
		/// These setters store values unchecked, so a negative or NaN radius or softness is kept as
		/// given.
		/// </summary>
		public float ShadowRadius
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set { shadowRadius = value; }
		}

		public float ShadowSoftness
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set { shadowSoftness = value; }
		}

		public float AmbientShadowRadius
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set { ambientShadowRadius = value; }
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ShadowComponent() {}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void AssignIndex() {}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void SetShadowParameters() {}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void OnRender(RenderInfo renderInfo) {}


		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value) {}
	}
}
