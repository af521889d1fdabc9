/*
 * Checks that the static Log passes each written entry to every registered logger, and stops
 * passing entries to a logger once it is removed. Because the logger list is shared by the whole
 * process, the test takes its loggers out in a finally block, so later tests never feed them.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Logs;
using Xunit;

namespace Program.Tests.Logs
{
	/// <summary>
	/// The log hands every entry to each logger added, until it is removed.
	/// </summary>
	public class LogTests
	{
		/// <summary>
		/// Records every entry it is given, so the test can count and inspect them.
		/// </summary>
		private class ListLogger : ILogger
		{
			public readonly List<LogEntry> Entries = new List<LogEntry>();

			public void EntryAdded(LogEntry entry)
			{
				Entries.Add(entry);
			}
		}

		[Fact]
		public void EntriesReachEachAddedLoggerUntilItIsRemoved()
		{
			var first = new ListLogger();
			var second = new ListLogger();
			Log.AddLogger(first);
			Log.AddLogger(second);
			try
			{
				Log.Error("DLC", "Failed to download {0}", "fonts");
				Log.Error("Flash", "Error occurred in ObjectCreated", ex: new InvalidOperationException("boom"));
				// A true condition writes nothing, so neither logger gets an entry from this line.
				Log.Assert(true, "not written");
				// Removed before the warning, so the second logger keeps only the two errors.
				Log.RemoveLogger(second);
				Log.Warning("after removal");
			}
			finally
			{
				Log.RemoveLogger(first);
				// The second logger is already gone by this point; the test expects removing it
				// again not to throw.
				Log.RemoveLogger(second);
			}

			// Two errors and one warning reach the logger that stays.
			Assert.Equal(3, first.Entries.Count);
			Assert.Equal(2, second.Entries.Count);
			Assert.Equal(LogLevel.Error, first.Entries[0].Level);
			Assert.Equal("DLC", first.Entries[0].Category);
			Assert.Equal("Failed to download fonts", first.Entries[0].Message);
			// The exception's message is part of the entry's text.
			Assert.Contains("boom", first.Entries[1].Message);
			Assert.Equal(LogLevel.Warning, first.Entries[2].Level);
			// Levels compare as numbers in this order.
			Assert.True(LogLevel.Fatal > LogLevel.Warning && LogLevel.Debug > LogLevel.Invalid);
		}
	}
}
