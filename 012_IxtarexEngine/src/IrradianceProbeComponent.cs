/*
 * Irradiance provider component that stores an influence volume and a panorama path through
 * write-only setters. It exposes an IrradiancePoint that only this class can assign, hidden from
 * browsing and templates.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.Irradiance;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	/// <summary>A component that provide irradiance parameters to the renderer.</summary>
	[Component("Graphics/Irradiance Probe", false)]
	[KeepInHeadlessMode(false)]
	public class IrradianceProbeComponent : Component, IIrradianceProvider
	{
		VolumeComponent influenceVolume;
		public VolumeComponent InfluenceVolume { [MethodImpl(MethodImplOptions.NoInlining)] set { influenceVolume = value; } }

		string panoramaPath;
		[FileName("Equirectangular Panorama", "*.dds;*.exr")]
		[Category("External Source")]
		public string PanoramaPath { [MethodImpl(MethodImplOptions.NoInlining)] set { panoramaPath = value; } }

		/// <summary>
		/// Read-only from outside; the private setter is the only way to assign it.
		/// </summary>
		IrradiancePoint irradiancePoint;
		[TemplateIgnore(true)]
		[Browsable(false)]
		public IrradiancePoint IrradiancePoint
		{
			get { return irradiancePoint; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { irradiancePoint = value; }
		}
	}
}
