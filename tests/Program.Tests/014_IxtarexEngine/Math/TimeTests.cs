/*
 * Checks the unit conversions, microsecond ticks and arithmetic of Time on worked values.
 */
using Ixtarex.Engine;
using Xunit;

namespace Program.Tests.EngineMath
{
	/// <summary>
	/// Time is seconds: it converts to and from float seconds, and its other units derive from them.
	/// </summary>
	public class TimeTests
	{
		[Fact]
		public void UnitsConvertThroughSeconds()
		{
			Time fromFloat = 0.5f;
			Assert.Equal(500f, fromFloat.ValueInMilliseconds);
			Assert.Equal(0.25, new Time(250, 0).Seconds, 6);
			// The two-number constructor takes milliseconds, then microseconds: 1 ms + 2 µs =
			// 0.001002 s.
			Assert.Equal(0.001002, new Time(1, 2).TotalSeconds, 6);
			Assert.Equal(1.5f, Time.Milliseconds(1500).ToSeconds());
			// Two seconds are 2 × 10⁹ nanoseconds.
			Assert.Equal(2e9, Time.FromSeconds(2).Nanoseconds, 0);
		}

		[Fact]
		public void TicksAreWholeMicroseconds()
		{
			Time interval = new Time(250, 0);
			Assert.Equal(250000, interval.Ticks);
			// 1/60 s is 16666.67 µs, rounded to 16667 ticks.
			Assert.Equal(16667, ((Time)(1 / 60f)).Ticks);
			Assert.Equal(0.2505, interval.AddTicks(500).Seconds, 6);
			Assert.Equal(0.2495, interval.AddTicks(-500).Seconds, 6);
			// The result is this time's ticks minus the argument: 250000 - 249000 = 1000.
			Assert.Equal(1000, interval.CalculateDifferenceInTicks(249000));
			Assert.Equal(-1000, interval.CalculateDifferenceInTicks(251000));
		}

		[Fact]
		public void ArithmeticAndComparisonAreThoseOfTheSeconds()
		{
			Time flight = 0.666f;
			// Adding 1 adds one second.
			Time longer = flight + 1;
			Assert.Equal(1.666f, longer.ToSeconds(), 5);
			Assert.True(Time.Zero < flight && flight < longer);
			Assert.True(Time.Zero.IsZero && new Time().Equals(Time.ZERO));
			// 0.666 + 0.666 + 1.666 = 2.998.
			Assert.Equal(2.998f, flight.Add(flight).Add(longer).ToSeconds(), 5);
		}
	}
}
