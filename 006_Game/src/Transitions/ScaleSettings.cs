using System.Diagnostics.CodeAnalysis;
using Game.Components;
using Ixtarex.Engine;

namespace Game.Transitions
{
	/// <summary>
	/// Adds explicit start and end scale vectors, which only this assembly can read.
	/// </summary>
	public class ScaleSettings : RelativeScaleSettings
	{
		public Vector3 From { internal get; set; }
		public Vector3 To { internal get; set; }

	}
}
