/*
 * Tests the performance option system, the profiler's timed scope and log shipping to the syslog.
 * Providers hand options to appliers, and an applier added late receives what every earlier
 * provider gave. A game definition written as BSON into a temporary folder checks that its applier
 * picks up options given before the first frame. Syslog replaces the native syslog entry to record
 * each shipped line, and tests that start the main loop destroy the application afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Newtonsoft.Json.Bson;
using Newtonsoft.Json.Linq;
using Program.Tests.Physics;
using Xunit;

namespace Program.Tests.Engine
{
	/// <summary>
	/// Performance options handed from providers to appliers, and a profiling scope that reports
	/// when it runs past its threshold; the log shipped to the device's syslog when the command line
	/// asks for it.
	/// </summary>
	[Collection("Start")]
	public class PerformanceTests
	{
		/// <summary>
		/// Filled by the native callback and read by the test, always under a lock on the list.
		/// </summary>
		static readonly List<string> syslogged = new List<string>();

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(System.Runtime.CompilerServices.CallConvCdecl) })]
		static void Syslog(IntPtr self, int priority, IntPtr log)
		{
			lock (syslogged)
				syslogged.Add(self == IntPtr.Zero ? "no logger" : Marshal.PtrToStringUTF8(log));
		}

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
				// Non-string messages are stored as null, which is why the asserts check for null.
				Messages.Add(entry.message as string);
			}
		}

		public PerformanceTests()
		{
			// Maps the native entries of the Profiler's assembly for each test instance.
			Stubs.NativeStandIn.Map(typeof(Profiler).Assembly);
		}

		[Fact]
		public void AnApplierReceivesEveryProvidersOptionsWhenAddedAndNoneOnceRemoved()
		{
			var system = new PerformanceOptionSystem();
			system.AddProvider(new Provider { Options = new Dictionary<string, object> { { "Shadows", false }, { "Quality", 2 } } });
			system.AddProvider(new Provider { Options = new Dictionary<string, object> { { "Quality", 1 } } });
			var applier = new Applier();

			// Adding an applier replays each provider's options in the order they were given:
			// Shadows=False, Quality=2, then Quality=1. Both Quality values are applied, with the
			// later one last.
			system.AddApplier(applier);
			Assert.Equal(new[] { "Shadows=False", "Quality=2", "Quality=1" }, applier.Applied);

			// After removal the first applier gets nothing from a later AddApplier, and the late
			// applier gets all three options.
			system.RemoveApplier(applier);
			var late = new Applier();
			system.AddApplier(late);
			Assert.Equal(3, applier.Applied.Count);
			Assert.Equal(3, late.Applied.Count);
		}

		/// <summary>
		/// The game definition's applier, made with it before the options system, joins the
		/// system once it is there and takes the options of a provider given before the first frame.
		/// </summary>
		[Fact]
		public void TheGameDefinitionsApplierMadeBeforeTheSystemTakesItsOptions()
		{
			string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(folder);
			// The game definition is written as BSON under the name the system reads, holding the
			// definition and performance profile components.
			using (var stream = File.Create(Path.Combine(folder, GameDefinitionSystem.GameDefinitionFile)))
			using (var writer = new BsonDataWriter(stream))
				JObject.Parse("{ 'type': 'Ixtarex.Engine.GameObject', 'Name': 'GameDefinition', 'Components': [ { 'type': 'Ixtarex.Engine.GameDefinitionComponent' }, { 'type': 'Ixtarex.Engine.GameOptionPerformanceProfileComponent' } ] }").WriteTo(writer);
			float framerate = 0;
			// The definition is read afresh from the test's folder, and the shipped one after it.
			Ixtarex.Templates.TemplateManager.Default.Unload(GameDefinitionSystem.GameDefinitionFile);
			Stubs.NativeStandIn.SetFrameLimit(100000);
			MainLoop.Start(new string[0], MainLoop.ModeType.NativeHostsDotNet, argument =>
			{
				var application = GameApplication.Create(new GameApplication.Arguments { Headless = true, DataPaths = folder });
				// The long 60 must arrive at the definition as the float 60.
				application.FindSystem<PerformanceOptionSystem>().AddProvider(new Provider { Options = new Dictionary<string, object> { { "PhysicsFramerate", 60L } } });
				SendOrPostCallback step = null;
				// Re-posts itself on the application's context until a World exists, then reads
				// the framerate and stops the loop.
				step = state =>
				{
					if (application.World == null)
						application.Context.Post(step, null);
					else
					{
						framerate = application.GameDefinition.GetComponent<GameDefinitionComponent>().PhysicsFramerate;
						MainLoop.Stop();
					}
				};
				application.Context.Post(step, null);
				return 0;
			});
			// Destroy ends the application before the unload and the folder removal.
			GameApplication.Destroy();
			Ixtarex.Templates.TemplateManager.Default.Unload(GameDefinitionSystem.GameDefinitionFile);
			Directory.Delete(folder, true);

			Assert.Equal(60f, framerate);
		}

		[Fact]
		public void ATimedScopeReportsOnlyWhenItRunsPastItsThreshold()
		{
			var recorder = new Recorder();
			Log.AddLogger(recorder);
			try
			{
				// A scope that ends within its threshold logs nothing. The 30 ms sleep runs past
				// the threshold of 5, so "slow took" is logged.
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
	
		/// <summary>Log shipping.</summary>
		[Fact]
		public unsafe void TheLogIsShippedAsJsonToTheSyslogOnlyWhenTheCommandLineAsksForIt()
		{
			StandInOverrides.Set("SyslogLogger_Syslog", (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, int, IntPtr, void>)&Syslog);
			try
			{
				// Runs once with shipping off, which must send nothing, and once with it on.
				foreach (bool enabled in new[] { false, true })
				{
					lock (syslogged)
						syslogged.Clear();
					MainLoop.Start(new string[0], MainLoop.ModeType.NativeHostsDotNet, argument =>
					{
						GameApplication.Create(new GameApplication.Arguments { Headless = true, LogElkEnabled = enabled });
						MainLoop.Stop();
						return 0;
					});
					GameApplication.Destroy();

					string[] lines;
					lock (syslogged)
						lines = syslogged.ToArray();
					if (!enabled)
					{
						Assert.Empty(lines);
						continue;
					}
					// Each entry goes out through the native logger made for it, numbered, as a JSON
					// object of its level and message.
					Assert.DoesNotContain("no logger", lines);
					// Lines are numbered from "(1)", and each holds a JSON object. The entry for
					// "Application destroyed", logged by Destroy, is parsed from its first brace,
					// and its level must be Info.
					Assert.StartsWith("(1) {", lines[0]);
					string destroyed = Array.Find(lines, l => l.Contains("Application destroyed"));
					var entry = JObject.Parse(destroyed.Substring(destroyed.IndexOf('{')));
					Assert.Equal("Info", (string)entry["level"]);
				}
			}
			finally
			{
				StandInOverrides.Set("SyslogLogger_Syslog", IntPtr.Zero);
			}
		}
	}
}
