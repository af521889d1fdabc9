/*
 * Defines transitions that blend from a provided start value to a provided end value over a
 * duration, each subclass supplying Interpolate and UpdateValue to the base Transitioning.
 * Position and scale blend linearly, and rotation uses a normalized blend of quaternions. The
 * scale transition writes each blended value to its object's LocalScale. WeightedTransitioning
 * adds write-only strength and duration settings.
 */
using System;
using Ixtarex.Engine;
using System.Runtime.CompilerServices;
using Game.Transitions.Builder;

namespace Game
{
    namespace Utils
    {
		namespace Transitioning
		{
		    public class WeightedTransitioning<TValue> 	: Transitioning<TValue>
		    {
		        public float Strength 	{[MethodImpl( MethodImplOptions.NoInlining )] set{} }
		        public Time Duration 	{[MethodImpl( MethodImplOptions.NoInlining )] set{} }
			}
		}
	}

	namespace Transitions
	{
	    [Component("Transitions/Position", false)]
		public class PositionTransitioning	: Transitioning< Vector3 >
		{
			public PositionTransitioning( Func<Vector3> fromValueProvider, Func<Vector3> toValueProvider, Time duration, Game.Utils.EaseHelper.BaseFunction baseFunction = defaultBaseFunction )
				: base( fromValueProvider, toValueProvider, duration, baseFunction ) {}

			protected override Vector3 Interpolate( Vector3 fromValue, Vector3 toValue, float ratio ) => Vector3.Lerp( fromValue, toValue, ratio );

			[MethodImpl( MethodImplOptions.NoInlining )] internal static void SetPosition( GameObject gameObject, Vector3 value, ReferenceMode referenceMode ){}
			[MethodImpl( MethodImplOptions.NoInlining )] protected sealed override void UpdateValue( Vector3 value ){}
		}

	    [Component("Transitions/Rotation", false)]
		public class RotationTransitioning	: Transitioning< Quaternion >
		{
			public RotationTransitioning( Func<Quaternion> fromValueProvider, Func<Quaternion> toValueProvider, Time duration, Game.Utils.EaseHelper.BaseFunction baseFunction = defaultBaseFunction )
				: base( fromValueProvider, toValueProvider, duration, baseFunction ) {}

			/// <summary>
			/// Normalized linear blend along the shorter arc; the ratio is clamped to [0, 1] as in Vector3.Lerp.
			/// </summary>
			protected override Quaternion Interpolate( Quaternion fromValue, Quaternion toValue, float ratio )
			{
				// Clamping comes before the weights, so a ratio of 1.3 yields the target rotation
				// and -0.2 yields the start rotation.
				ratio = Math.Max( 0, Math.Min( 1, ratio ) );
				// Example: from (0,0,0,1) to (0,0,0,-1), which is the same rotation, the dot is
				// -1, so toWeight becomes -ratio. The blend then stays (0,0,0,1) at every ratio
				// instead of shrinking to zero at 0.5.
				float dot = fromValue.X * toValue.X + fromValue.Y * toValue.Y + fromValue.Z * toValue.Z + fromValue.W * toValue.W;
				float toWeight = dot < 0 ? -ratio : ratio;
				float fromWeight = 1 - ratio;
				Quaternion blend = new Quaternion( fromValue.X * fromWeight + toValue.X * toWeight, fromValue.Y * fromWeight + toValue.Y * toWeight,
					fromValue.Z * fromWeight + toValue.Z * toWeight, fromValue.W * fromWeight + toValue.W * toWeight );
				// Example: from (0,0,0,1) to (0,0,1,0) at ratio 0.5, the dot is 0 and the blend is
				// (0,0,0.5,0.5). Its length is about 0.707, so the result is about
				// (0,0,0.707,0.707), halfway through the turn.
				float length = (float)Math.Sqrt( blend.X * blend.X + blend.Y * blend.Y + blend.Z * blend.Z + blend.W * blend.W );
				// A zero-length blend, as from all-zero inputs, returns toValue instead of
				// dividing by zero.
				return length > 0 ? new Quaternion( blend.X / length, blend.Y / length, blend.Z / length, blend.W / length ) : toValue;
			}

			[MethodImpl( MethodImplOptions.NoInlining )] internal static void SetRotation( GameObject gameObject, Quaternion value, ReferenceMode referenceMode ){}
			[MethodImpl( MethodImplOptions.NoInlining )] protected sealed override void UpdateValue( Quaternion value ){}
		}

	    [Component("Transitions/Scale", false)]
		public class ScaleTransitioning		: Transitioning< Vector3 >
		{
			public ScaleTransitioning( Func<Vector3> fromValueProvider, Func<Vector3> toValueProvider, Time duration, Game.Utils.EaseHelper.BaseFunction baseFunction = defaultBaseFunction )
				: base( fromValueProvider, toValueProvider, duration, baseFunction ) {}

			/// <summary>
			/// Holds the target at the scale the builder has already set on it (no duration).
			/// </summary>
			public ScaleTransitioning( GameObject target, Game.Utils.EaseHelper.BaseFunction baseFunction )
				: this( () => target.LocalScale, () => target.LocalScale, Time.Zero, baseFunction ) {}

			protected override Vector3 Interpolate( Vector3 fromValue, Vector3 toValue, float ratio ) => Vector3.Lerp( fromValue, toValue, ratio );

			/// <summary>
			/// Writes the interpolated scale straight to the transition's GameObject.
			/// </summary>
			[MethodImpl( MethodImplOptions.NoInlining )] protected sealed override void UpdateValue( Vector3 value ){ GameObject.LocalScale = value; }
		}
	}
}
