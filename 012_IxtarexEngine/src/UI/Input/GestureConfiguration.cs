using System;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine.UI.Input
{
	/// <summary>
	/// Configuration of the limits needed to detect Hold.
	/// </summary>
	public struct HoldConfiguration
	{
		float durationMin;
		float displacementMax;

		/// <summary>
		/// The minimum duration in seconds in order to activate hold behaviour.
		/// </summary>
		/// <value>The minimum duration.</value>
		public float DurationMin { set {} }
		/// <summary>
		/// The maximum displacement in pixel in order to activate hold behaviour.
		/// </summary>
		/// <value>The maximum displacement.</value>
		public float DisplacementMax { set {} }
	}


	/// <summary>
	/// Configuration of the limits needed to detected left-right-up-down gestures.
	/// </summary>
	public class GestureConfiguration
	{
		/// <summary>
		/// Static, so one configuration is shared across the whole process rather than held per
		/// component.
		/// </summary>
		static GestureConfiguration defaultConfiguration;

		/// <summary>
		/// Each gesture keeps its own thresholds, so tap, double-tap, hold and swipe limits can be
		/// tuned independently.
		/// </summary>
		SwipeConfiguration swipe;
		TapConfiguration tap;
		DoubleTapConfiguration doubleTap;
		/// <summary>
		/// Being a struct, this field holds its own copy, so changing a HoldConfiguration after
		/// assigning it does not change the stored one.
		/// </summary>
		HoldConfiguration hold;

		/// <summary>
		/// Gets or sets the configuration for detecting the swipe gestures.
		/// </summary>
		/// <value>The swipe.</value>
		public SwipeConfiguration Swipe { set {} }
		/// <summary>
		/// Gets or sets the configuration for detecting the tap gesture.
		/// </summary>
		/// <value>The tap.</value>
		public TapConfiguration Tap { set {} }
		/// <summary>
		/// Gets or sets the configuration for detecting the double tap gesture.
		/// </summary>
		/// <value>The double tap.</value>
		public DoubleTapConfiguration DoubleTap { set {} }
		/// <summary>
		/// Gets or sets the configuration for detecting the hold gesture.
		/// </summary>
		/// <value>The hold.</value>
		public HoldConfiguration Hold { set {} }

		/// <summary>
		/// Initializes a new instance of the <see cref="T:Ixtarex.Engine.UI.Input.GestureConfiguration"/> class
		/// </summary>
		public GestureConfiguration() {}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:Ixtarex.Engine.UI.Input.GestureConfiguration"/> class with the specified
		/// tap, double tap, hold andswipe configurations (see <see cref="T:Ixtarex.Engine.UI.Input.TapConfiguration"/>,
		/// <see cref="T:Ixtarex.Engine.UI.Input.DoubleTapConfiguration"/>, <see cref="T:Ixtarex.Engine.UI.Input.HoldConfiguration"/>
		/// and <see cref="T:Ixtarex.Engine.UI.Input.SwipeConfiguration"/> for details of what each of these configurations mean).
		/// </summary>
		/// <param name="tapConfig">Tap config.</param>
		/// <param name="doubleTapConfig">Double tap config.</param>
		/// <param name="holdConfig">Hold config.</param>
		/// <param name="swipeConfig">Swipe config.</param>
		public GestureConfiguration(TapConfiguration tapConfig, DoubleTapConfiguration doubleTapConfig, HoldConfiguration holdConfig, SwipeConfiguration swipeConfig)
		{
		}

		/// <summary>
		/// Sets the default configuration used for detecting gestures on scroll areas, magnifier, scala form and other components
		/// that use a <see cref="T:Ixtarex.Engine.UI.Input.GestureConfiguration"/>.
		/// </summary>
		/// <param name="config">The <see cref="T:Ixtarex.Engine.UI.Input.GestureConfiguration"/> which will be used to initialize the detection
		/// in each of those classes (if you specify null, the default configuration is reset back to the predefined hard-coded default).</param>
		public static void SetDefaultConfiguration( GestureConfiguration config )
		{
		}

		/// <summary>
		/// How long a touch must be held down before it is a hold rather than a tap, in seconds.
		/// </summary>
		public float MinimumTapTime { get; set; }

		/// <summary>
		/// How far a touch may move and still be a tap rather than a swipe.
		/// </summary>
		public float MaximumSwipeDistance { get; set; }
	}

	/// <summary>
	/// Global configuration.
	/// </summary>
	class GlobalConfiguration
	{
		/// <summary>
		/// The minimum time in which reference coordinates are updated.
		/// </summary>
		internal static float referenceUpdateInterval;
		/// <summary>
		/// The minimum displacement for which a movement is taken into account.
		/// </summary>
		internal static float minimumDisplacement;
	}
}
