/*
 * Single shared clock for animations: Instance creates one Ticker on first use, and its Timer
 * fires at the frame rate. On each timer tick it stores the milliseconds since the previous tick
 * in Dt, adds them to a running total, and raises Tick with both values. Tween and TweenSequence
 * subscribe to Tick to advance.
 */
using System;
using System.Runtime.CompilerServices;
using Ixtarex.Engine.UI.Flash.Display;

namespace Ixtarex.Engine.UI.Animation
{
	public class Ticker
	{
		private const double defaultFPS = 60.0;

		//singleton
		private static Ticker instance;
		public static Ticker Instance
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (instance == null)
				{
					instance = new Ticker();
				}
				return instance;
			}
		}

		//timer
		private Timer timer;
		private double fps;


		//timing
		private long elapsedMilliseconds = 0;
		private long lastDeltaTimeMs = 0;
		public long Dt
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return lastDeltaTimeMs;
			}
		}


		//events
		public delegate void TickEventHandler(object sender, EventArgs e);
		private TickEventHandler tick;
		public event TickEventHandler Tick
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				tick += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				tick -= value;
			}
		}

		//ctor
		[MethodImpl(MethodImplOptions.NoInlining)]
		private Ticker(double fps = defaultFPS)
		{
			this.fps = fps;
			// At the default 60 fps the interval is 1000 / 60 ≈ 16.67, truncated to 16 ms.
			timer = new Timer((long)(1000.0f / fps));
			timer.Tick += TickHandler;

			timer.Start();
		}

		//handler for timer.
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TickHandler(object sender, EventArgs e)
		{
			lastDeltaTimeMs = timer.ElapsedMillisecondsSinceLastTick;
			elapsedMilliseconds += lastDeltaTimeMs;
			// The sender passed on is the Timer, not the Ticker; with no subscribers nothing is
			// raised.
			tick?.Invoke(sender, new TickEventArgs(lastDeltaTimeMs, elapsedMilliseconds));
		}

		/// <summary>
		/// Setting 30 changes the timer interval to 33 ms; the rate can be set but not read back.
		/// </summary>
		public double Fps { [MethodImpl(MethodImplOptions.NoInlining)] set { fps = value; timer.Interval = (long)(1000.0 / fps); } }
	}
}
