/*
 * Value type holding the lower and upper translation bounds that SliderJoint2D sends to and reads
 * from native code by value.
 */
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	public struct JointTranslationLimits2D
	{
		private float lowerTranslation;
		public float LowerTranslation { [MethodImpl (MethodImplOptions.NoInlining)] set {
			lowerTranslation = value;
		}}

		private float upperTranslation;
		public float UpperTranslation { [MethodImpl (MethodImplOptions.NoInlining)] set {
			upperTranslation = value;
		}}
	}
}
