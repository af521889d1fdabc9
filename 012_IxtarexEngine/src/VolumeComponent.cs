using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	/// <summary>
	/// The base of the components that stand for a volume of the scene (probes, influence and
	/// proxy volumes). TransitionLength is the distance over which the volume's effect fades out.
	/// </summary>
	public abstract class VolumeComponent : Component
	{
		float transitionLength;

		public virtual float TransitionLength
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { transitionLength = value; }
		}
	}
}
