using System;

namespace Ixtarex.Engine.Irradiance
{
	/// <summary>
	/// Stand-in for the native irradiance module of a scene (the baker belongs to the renderer,
	/// which this program does not hold): it keeps the bake settings, the colour saturation and
	/// the dominant light that IrradianceManagerComponent reads, and counts Freeze/Unfreeze so
	/// that material writes can be batched.
	/// </summary>
	public class IrradianceManager
	{
		IrradianceModuleParameters moduleParameters;
		float colorSaturation;
		int freezeCount;

		public Vector3 DominantDirection { get; private set; }

		public Color DominantColor { get; private set; }

		public float ColorSaturation { get { return colorSaturation; } }

		public bool IsFrozen { get { return freezeCount > 0; } }

		public void UpdateModule(IrradianceModuleParameters parameters)
		{
			if (parameters == null)
				throw new ArgumentNullException(nameof(parameters));
			moduleParameters = parameters;
		}

		public void SaveModule()
		{
			if (moduleParameters == null)
				throw new InvalidOperationException("No irradiance module to save.");
		}

		public void ClearIrradianceCache()
		{
			moduleParameters = null;
		}

		public void SetColorSaturationValue(float value)
		{
			colorSaturation = value;
		}

		public void Freeze()
		{
			freezeCount++;
		}

		public void Unfreeze()
		{
			if (freezeCount > 0)
				freezeCount--;
		}
	}
}
