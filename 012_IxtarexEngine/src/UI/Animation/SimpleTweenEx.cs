using System;
using System.Threading;

namespace Ixtarex.Engine.UI.Animation
{
	/// <summary>
	/// A tween without a target: on each tick of the shared Ticker it hands a step the value between
	/// from and to and the ratio of the duration (milliseconds) gone by. It ends when the duration is
	/// over, when the step returns false or when the token is cancelled; OnComplete runs only when
	/// it ends without cancellation.
	/// </summary>
	public class SimpleTweenEx
	{
		private readonly float duration;
		private readonly float from;
		private readonly float to;
		private readonly Func<float, float, bool> step;
		private readonly CancellationToken cancellationToken;
		private float startTime;
		private Action onComplete;

		private SimpleTweenEx(float duration, float from, float to, Func<float, float, bool> step, CancellationToken cancellationToken)
		{
			this.duration = duration;
			this.from = from;
			this.to = to;
			this.step = step;
			this.cancellationToken = cancellationToken;
		}

		/// <summary>
		/// Starts a tween of duration milliseconds; step receives (value, ratio) and returns whether
		/// to go on.
		/// </summary>
		public static SimpleTweenEx Tween(float duration, float from, float to, Func<float, float, bool> step, CancellationToken cancellationToken = default)
		{
			SimpleTweenEx tween = new SimpleTweenEx(duration, from, to, step, cancellationToken);
			tween.startTime = TimerUtils.Time;
			Ticker.Instance.Tick += tween.OnTick;
			return tween;
		}

		/// <summary>
		/// Sets the action run when the tween ends without being cancelled.
		/// </summary>
		public SimpleTweenEx OnComplete(Action action)
		{
			onComplete = action;
			return this;
		}

		private void OnTick(object sender, EventArgs e)
		{
			if (cancellationToken.IsCancellationRequested)
			{
				Ticker.Instance.Tick -= OnTick;
				return;
			}
			float ratio = duration > 0 ? Math.Min(1f, (TimerUtils.Time - startTime) * 1000f / duration) : 1f;
			bool goOn = step(from + (to - from) * ratio, ratio);
			if (!goOn || ratio >= 1f)
			{
				Ticker.Instance.Tick -= OnTick;
				onComplete?.Invoke();
			}
		}
	}
}
