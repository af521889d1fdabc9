using Ixtarex.Engine;
using System.Runtime.CompilerServices;

namespace Game
{
    namespace Utils
    {
		namespace Transitioning
		{
		    /// <summary>
		    /// Transitioning variant that adds a strength and a duration on top of the base value
		    /// transition.
		    /// </summary>
		    public class WeightedTransitioning<TValue> 	: Transitioning<TValue>
		    {
		        public float Strength 	{[MethodImpl( MethodImplOptions.NoInlining )] set{} }
		        public Time Duration 	{[MethodImpl( MethodImplOptions.NoInlining )] set{} }
			}
		}
	}

	namespace Transitions
	{
	    /// <summary>
	    /// Component registered as Transitions/Position; it applies transitioned Vector3 values as
	    /// a position.
	    /// </summary>
	    [Component("Transitions/Position", false)]
		public class PositionTransitioning	: Transitioning< Vector3 >
		{
			[MethodImpl( MethodImplOptions.NoInlining )] internal static void SetPosition( GameObject gameObject, Vector3 value, ReferenceMode referenceMode ){}
			/// <summary>
			/// Sealed, so subclasses of these components cannot replace how each transitioned value
			/// is applied.
			/// </summary>
			[MethodImpl( MethodImplOptions.NoInlining )] protected sealed override void UpdateValue( Vector3 value ){}
		}

	    [Component("Transitions/Rotation", false)]
		public class RotationTransitioning	: Transitioning< Quaternion >
		{
			[MethodImpl( MethodImplOptions.NoInlining )] internal static void SetRotation( GameObject gameObject, Quaternion value, ReferenceMode referenceMode ){}
			[MethodImpl( MethodImplOptions.NoInlining )] protected sealed override void UpdateValue( Quaternion value ){}
		}

	    [Component("Transitions/Scale", false)]
		public class ScaleTransitioning		: Transitioning< Vector3 >
		{
			[MethodImpl( MethodImplOptions.NoInlining )] protected sealed override void UpdateValue( Vector3 value ){}
		}
	}
}
