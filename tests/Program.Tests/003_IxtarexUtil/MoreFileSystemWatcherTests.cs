/*
 * Checks that the watcher turns a burst of change events on one file into a single
 * ChangedWithCooldown report, raised only after the cooldown has passed. The test changes one file
 * five times and a second file once, checks that nothing has been reported yet, waits for the
 * reports, and then expects exactly one per file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Ixtarex.Util;
using Xunit;

namespace Program.Tests.Util
{
	public class MoreFileSystemWatcherTests : IDisposable
	{
		/// <summary>
		/// Created at once, so the watcher has a real folder to watch; Dispose deletes it along
		/// with everything in it.
		/// </summary>
		readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "MoreFileSystemWatcherTests-" + Guid.NewGuid())).FullName;

		public void Dispose()
		{
			Directory.Delete(folder, true);
		}

		[Fact]
		public void ABurstOfChangesToOneFileIsReportedOnceAfterTheCooldown()
		{
			var a = Path.Combine(folder, "a.txt");
			var b = Path.Combine(folder, "b.txt");
			File.WriteAllText(a, "");
			File.WriteAllText(b, "");
			var reported = new List<string>();
			using (var watcher = new MoreFileSystemWatcher())
			{
				watcher.Path = folder;
				// The cooldown is in milliseconds: 300 here.
				watcher.FileChangedCooldown = 300;
				// The event is raised on another thread, so every use of the list takes its lock.
				watcher.ChangedWithCooldown += (s, e) => { lock (reported) reported.Add(e.Name); };
				watcher.EnableRaisingEvents = true;

				// Five writes 50 ms apart, all closer together than the 300 ms cooldown.
				for (var i = 0; i < 5; i++)
				{
					File.AppendAllText(a, "x");
					Thread.Sleep(50);
				}
				File.AppendAllText(b, "x");
				// Right after the writes the cooldown has not run out for either file.
				lock (reported)
					Assert.Empty(reported);

				SpinWait.SpinUntil(() => { lock (reported) return reported.Count >= 2; }, 5000);
				// The extra half second gives any duplicate report time to arrive before the count
				// is checked.
				Thread.Sleep(500);
			}

			// The two files can be reported in either order.
			reported.Sort();
			Assert.Equal(new[] { "a.txt", "b.txt" }, reported);
		}
	}
}
