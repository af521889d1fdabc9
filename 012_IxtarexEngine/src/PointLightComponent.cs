/*
 * A point light type whose set-only PointRadius, in its own category, hides the base property and
 * forwards to the native point radius setter.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	[Component("Graphics/Lighting/Point Light", false)]
	[Sequences.Scriptable]
	public class PointLightComponent : LightComponent
	{
		[Category("Point Light")]
		public float PointRadius { [MethodImpl(MethodImplOptions.NoInlining)] set => SetPointRadius(value); }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PointLightComponent()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PointLightComponent(IntPtr sceneNode)
			: base(sceneNode)
		{
		}
	}
}
