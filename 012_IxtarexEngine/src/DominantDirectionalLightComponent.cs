/*
 * A directional light variant whose LightColor and LightIntensity overrides replace the base
 * setters, so assignments through them do not reach SetLightColor or SetLightIntensity. Its own
 * LightUsage hides the base property and writes a private field of this class instead of the base
 * one.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using Color = Ixtarex.Engine.Color;

#pragma warning disable IDE1006

namespace Ixtarex.Engine
{
	[Component("Graphics/Lighting/Dominant Directional Light", true)]
	public class DominantDirectionalLightComponent : DirectionalLightComponent
	{
		private Usage lightUsage;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DominantDirectionalLightComponent()
		{
		}

		/// <summary>
		/// Wraps an existing native node through the base constructor chain instead of creating
		/// one.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DominantDirectionalLightComponent(IntPtr sceneNode)
			: base(sceneNode)
		{
		}

		[Browsable(false)]
		[Ixtarex.Templates.TemplateIgnore(true)]
		public Usage LightUsage { [MethodImpl(MethodImplOptions.NoInlining)] set { lightUsage = value; } }

		[Category("General")]
		public override Color LightColor { [MethodImpl(MethodImplOptions.NoInlining)] set { } }

		[Category("General")]
		public override float LightIntensity { [MethodImpl(MethodImplOptions.NoInlining)] set { } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void ApplyIntensity(Color color, float intensity)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnActivate()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnDeactivate()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnChanged(object sender)
		{
		}
	}
}
