using System.Threading;
using Ixtarex.Engine;
using Xunit;

namespace Program.Tests.World
{
	/// <summary>
	/// A timer in a running world ticks each time its interval has passed, once a frame at most.
	/// </summary>
	public class TimerTests
	{
		[Fact]
		public void ATimerWithNoMaxCountTicksWhenItsIntervalHasPassed()
		{
			Stubs.NativeStandIn.Map(typeof(Ixtarex.Engine.World).Assembly);
			var previousContext = SynchronizationContext.Current;
			SynchronizationContext.SetSynchronizationContext(new GameSynchronizationContext());
			try
			{
				using (var world = new Ixtarex.Engine.World(headless: true))
				{
					var holder = new GameObject(world, "timer");
					var timer = holder.AddComponent<TimerComponent>();
					timer.Interval = Time.FromSeconds(0.25);
					int ticks = 0;
					timer.Tick += () => ticks++;
					world.Root.AddChild(holder);

					world.Update(0.1);
					world.Update(0.1);
					Assert.Equal(0, ticks);
					world.Update(0.1);
					Assert.Equal(1, ticks);
				}
			}
			finally
			{
				SynchronizationContext.SetSynchronizationContext(previousContext);
			}
		}
	}
}
