using Ixtarex.Engine;
using System.Diagnostics;

namespace Ixtarex.Engine.UI.Flash.Display
{
	public class Timer
	{
		Stopwatch sw;
		float elapsedMillisecondsSinceLastTick;

		public long Interval { set; private get; }
		public bool UseGameTime { set; private get; }
		public long ElapsedMillisecondsSinceLastTick => (long)elapsedMillisecondsSinceLastTick;

		public event System.EventHandler Tick;

		/// <summary>
		/// The interval is in milliseconds. The timer starts in wall-clock mode and does not run
		/// until Start.
		/// </summary>
		public Timer(long intervalMS)
		{
			sw = new Stopwatch();
			Interval = intervalMS;
			UseGameTime = false;
		}

		/// <summary>
		/// From now on the UI root's advance steps this timer, through the engine.
		/// </summary>
		public void Start()
		{
			sw.Start();
			if (!registered)
			{
				FlashEngine.Initialize().RegisterTimer(this);
				registered = true;
			}
		}

		private bool registered;

		public void Stop()
		{
			sw.Stop();
		}

		public void Restart()
		{
			sw.Reset();
			elapsedMillisecondsSinceLastTick = 0;
			Start();
		}

		/// <summary>
		/// At most one Tick fires per call. Any overshoot is dropped on reset: with an interval of
		/// 100 and 130 ms elapsed, the extra 30 ms is lost.
		/// </summary>
		internal void Update(Time deltaTime)
		{
			//Stop and resume is not considered in the back-end's timer so we have to ignore it to keep the behaviour
			if (sw.IsRunning == false)
			{
				return;
			}

			if (UseGameTime)
			{
				elapsedMillisecondsSinceLastTick += deltaTime.ValueInMilliseconds;
			}
			else
			{
				elapsedMillisecondsSinceLastTick = sw.ElapsedMilliseconds;
			}

			if (elapsedMillisecondsSinceLastTick >= Interval)
			{
				Tick?.Invoke(this, null);
				elapsedMillisecondsSinceLastTick = 0;
				sw.Restart();
			}
		}
	}
}
