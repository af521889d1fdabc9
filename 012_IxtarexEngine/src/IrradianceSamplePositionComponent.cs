/*
 * Component that stores a GameObject to track through a write-only property, with no further
 * behavior.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	/// <summary>A component tracking its owner position</summary>
	[Component("Graphics/Irradiance Sample Position", false)]
	[KeepInHeadlessMode(false)]
	public class IrradianceSamplePositionComponent : Component
	{

		GameObject trackedGameObject;
		public GameObject TrackedGameObject
		{ [MethodImpl(MethodImplOptions.NoInlining)] set { trackedGameObject = value; } }
	}
}
