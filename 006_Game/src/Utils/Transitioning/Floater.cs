using System;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Animation.Easing;

namespace Game.Utils.Transitioning
{
	/// <summary>
	/// A float moving from one value to another over a duration (seconds) along an easing, on the
	/// tweens' shared clock; each tick hands the value to its target, if it has one.
	/// </summary>
	public class Floater : ITransitioning<float>
	{
		private float from, to, duration, elapsed;
		private Tween.EaseDelegate easing = Linear.EaseNone;
		private Action<float> target;

		float ITransitioning<float>.Target { set { to = value; } }

		/// <summary>
		/// Puts the value there at once and ends the transition.
		/// </summary>
		public float Current { set { CurrentValue = value; Ticker.Instance.Tick -= Tick; target?.Invoke(value); } }

		public float CurrentValue { get; private set; }

		public bool TargetReached => elapsed >= duration;

		public static Floater ToValue(float from, float to, float duration)
		{
			var floater = new Floater { from = from, to = to, duration = duration, CurrentValue = from };
			Ticker.Instance.Tick += floater.Tick;
			return floater;
		}

		/// <summary>
		/// The value elapsed seconds into a move from one value to another lasting duration, along
		/// the easing: onStart is told while none of it has elapsed, onFinish once the duration is reached.
		/// </summary>
		public static float Towards(float from, float to, float duration, float elapsed, Action onStart, Action onFinish, Tween.EaseDelegate easing)
		{
			if (elapsed >= duration)
			{
				onFinish?.Invoke();
				return to;
			}
			if (elapsed <= 0f)
				onStart?.Invoke();
			return (float)easing(elapsed, from, to - from, duration);
		}

		public Floater Target<TOwner>(TOwner owner, Action<TOwner, float> field)
		{
			target = value => field(owner, value);
			return this;
		}

		public Floater Easing(Tween.EaseDelegate easing)
		{
			this.easing = easing;
			return this;
		}

		/// <summary>
		/// Stops the transition where it stands.
		/// </summary>
		public void Stop()
		{
			Ticker.Instance.Tick -= Tick;
		}

		private void Tick(object sender, EventArgs e)
		{
			elapsed = Math.Min(elapsed + Ticker.Instance.Dt / 1000f, duration);
			CurrentValue = TargetReached ? to : (float)easing(elapsed, from, to - from, duration);
			target?.Invoke(CurrentValue);
			if (TargetReached)
				Ticker.Instance.Tick -= Tick;
		}
	}
}
