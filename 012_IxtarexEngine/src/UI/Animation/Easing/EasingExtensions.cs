/*
 * Maps each EaseType to the static ease method that implements it, so an ease given as an enum
 * value, or parsed from a name by TweenProperties, becomes a Tween.EaseDelegate. The table is
 * built once in the static initializer and afterwards only read. Tween evaluates the delegate with
 * b = 0, c = 1 and d = 1 to turn a time ratio into an eased ratio.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.UI.Animation.Easing
{
	public static class EasingExtensions
    {
		/// <summary>
		/// Eleven curve families times In, Out and InOut give 33 entries. Each
		/// method group must match Tween.EaseDelegate. The initializer calls Add, so a duplicate
		/// EaseType throws when the type is first initialized.
		/// </summary>
		static Dictionary<EaseType, Tween.EaseDelegate> easeDelegateByType = new Dictionary<EaseType, Tween.EaseDelegate>()
        {
            { EaseType.BackIn,Back.EaseIn },    
            { EaseType.BackOut,Back.EaseOut },
            { EaseType.BackInOut,Back.EaseInOut },
            
            { EaseType.BounceIn,Bounce.EaseIn },
            { EaseType.BounceOut,Bounce.EaseOut },
            { EaseType.BounceInOut,Bounce.EaseInOut },
            
            { EaseType.CircularIn,Circular.EaseIn },
            { EaseType.CircularOut,Circular.EaseOut },
            { EaseType.CircularInOut,Circular.EaseInOut },
            
            { EaseType.ElasticIn,Elastic.EaseIn },
            { EaseType.ElasticOut,Elastic.EaseOut },
            { EaseType.ElasticInOut,Elastic.EaseInOut },
            
            { EaseType.ExponentialIn,Exponential.EaseIn },
            { EaseType.ExponentialOut,Exponential.EaseOut },
            { EaseType.ExponentialInOut,Exponential.EaseInOut },
            
            { EaseType.LinearIn,Linear.EaseIn },
            { EaseType.LinearOut,Linear.EaseOut },
            { EaseType.LinearInOut,Linear.EaseInOut },
            
            { EaseType.QuadraticIn,Quadratic.EaseIn },
            { EaseType.QuadraticOut,Quadratic.EaseOut },
            { EaseType.QuadraticInOut,Quadratic.EaseInOut },

            { EaseType.QuarticIn,Quartic.EaseIn },
            { EaseType.QuarticOut,Quartic.EaseOut },
            { EaseType.QuarticInOut,Quartic.EaseInOut },

            { EaseType.QuinticIn,Quintic.EaseIn },
            { EaseType.QuinticOut,Quintic.EaseOut },
            { EaseType.QuinticInOut,Quintic.EaseInOut },

            { EaseType.SineIn,Sine.EaseIn },
            { EaseType.SineOut,Sine.EaseOut },
            { EaseType.SineInOut,Sine.EaseInOut },

            { EaseType.CubicIn,Cubic.EaseIn },
            { EaseType.CubicOut,Cubic.EaseOut },
            { EaseType.CubicInOut,Cubic.EaseInOut },
        };

		/// <summary>
		/// An extension on EaseType, so EaseType.SineOut.ToEaseDelegate() returns Sine.EaseOut.
		/// </summary>
		public static Tween.EaseDelegate ToEaseDelegate(this EaseType type)
		{
			// The Dictionary indexer throws KeyNotFoundException for any EaseType value not in the
			// table, for example one cast from an integer outside the enum.
			return easeDelegateByType[type];
		}
    }
}
