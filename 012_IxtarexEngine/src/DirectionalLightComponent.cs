/*
 * A light type that adds a set-only DirectionalSpread in its own category. It hides the base
 * property of the same name and forwards to the native spread setter.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

#pragma warning disable IDE1006

namespace Ixtarex.Engine
{
	[Sequences.Scriptable]
	[Component("Graphics/Lighting/Directional Light", false)]
	public class DirectionalLightComponent : LightComponent
	{
		[Category("Directional Light")]
		public float DirectionalSpread { [MethodImpl(MethodImplOptions.NoInlining)] set => SetDirectionalSpread(value); }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DirectionalLightComponent()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DirectionalLightComponent(IntPtr sceneNode)
			: base(sceneNode)
		{
		}
	}
}
