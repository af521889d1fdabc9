using System;
using System.Collections.Generic;
using System.Threading;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Xunit;

namespace Program.Tests.Engine
{
	/// <summary>
	/// Performance options handed from providers to appliers, and a profiling scope that reports
	/// when it runs past its threshold.
	/// </summary>
	public class PerformanceTests
	{
		class Provider : IPerformanceOptionProvider
		{
			public IReadOnlyDictionary<string, object> Options { get; set; }
		}

		class Applier : IPerformanceOptionApplier
		{
			public readonly List<string> Applied = new List<string>();

			public bool ApplyPerformanceOption(string setting, object value)
			{
				Applied.Add(setting + "=" + value);
				return true;
			}
		}

		class Recorder : ILogger
		{
			public readonly List<string> Messages = new List<string>();

			public void EntryAdded(LogEntry entry)
			{
				Messages.Add(entry.message as string);
			}
		}

		public PerformanceTests()
		{
			Stubs.NativeStandIn.Map(typeof(Profiler).Assembly);
		}

		[Fact]
		public void AnApplierReceivesEveryProvidersOptionsWhenAddedAndNoneOnceRemoved()
		{
			var system = new PerformanceOptionSystem();
			system.AddProvider(new Provider { Options = new Dictionary<string, object> { { "Shadows", false }, { "Quality", 2 } } });
			system.AddProvider(new Provider { Options = new Dictionary<string, object> { { "Quality", 1 } } });
			var applier = new Applier();

			system.AddApplier(applier);
			Assert.Equal(new[] { "Shadows=False", "Quality=2", "Quality=1" }, applier.Applied);

			system.RemoveApplier(applier);
			var late = new Applier();
			system.AddApplier(late);
			Assert.Equal(3, applier.Applied.Count);
			Assert.Equal(3, late.Applied.Count);
		}

		[Fact]
		public void ATimedScopeReportsOnlyWhenItRunsPastItsThreshold()
		{
			var recorder = new Recorder();
			Log.AddLogger(recorder);
			try
			{
				using (new Profiler.TimedScope("quick", threshold: 1000))
				{
				}
				using (new Profiler.TimedScope("slow", threshold: 5))
				{
					Thread.Sleep(30);
				}
			}
			finally
			{
				Log.RemoveLogger(recorder);
			}

			Assert.DoesNotContain(recorder.Messages, m => m != null && m.StartsWith("quick"));
			Assert.Contains(recorder.Messages, m => m != null && m.StartsWith("slow took"));
		}
	}
}
