/*
 * Checks the process helpers: CreateProcess starts a program, reports its output lines, error
 * lines and exit as progress, and gives a task for its exit code, and WhenExited gives a task that
 * completes when a process ends. The processes run under /bin/sh, so the tests need a Unix shell.
 * A shared progress collector records every report under a lock, so the tests can search them
 * after the task has finished.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Ixtarex.Util;
using Xunit;

namespace Program.Tests.Util
{
	public class MoreProcessTests
	{
		/// <summary>
		/// Keeps each report as it comes, on the reporting thread.
		/// </summary>
		class Reports : IProgress<ProcessProgressInfo>
		{
			/// <summary>
			/// Reports can arrive from other threads, so every access to the list takes its lock.
			/// </summary>
			public readonly List<ProcessProgressInfo> Items = new List<ProcessProgressInfo>();
			/// <summary>
			/// This reports synchronously, unlike Progress&lt;T&gt;, which would post each report
			/// to the captured context.
			/// </summary>
			public void Report(ProcessProgressInfo value) { lock (Items) Items.Add(value); }
			public bool Has(ProcessProgressInfoType type, object data)
			{
				lock (Items) return Items.Any(x => x.Type == type && Equals(x.Data, data));
			}
		}

		/// <summary>
		/// Passing the script as a single -c argument lets the shell handle the quoting, the
		/// redirects and the exit code.
		/// </summary>
		static ProcessStartInfo Shell(string script)
		{
			var psi = new ProcessStartInfo("/bin/sh");
			psi.ArgumentList.Add("-c");
			psi.ArgumentList.Add(script);
			return psi;
		}

		[Fact]
		public void CreateProcessStreamsOutputAndErrorAndGivesTheExitCode()
		{
			var reports = new Reports();

			// Exit code 3, with one line on standard output and one on standard error.
			var exitCode = MoreProcess.CreateProcess(Shell("echo out; echo err >&2; exit 3"), reports).Result;

			Assert.Equal(3, exitCode);
			// The Exited report carries the exit code as its data, boxed as an int.
			Assert.True(reports.Has(ProcessProgressInfoType.Exited, 3));
			// Each line is reported without its newline.
			SpinWait.SpinUntil(() => reports.Has(ProcessProgressInfoType.Output, "out") && reports.Has(ProcessProgressInfoType.Error, "err"), 5000);
			Assert.True(reports.Has(ProcessProgressInfoType.Output, "out"));
			Assert.True(reports.Has(ProcessProgressInfoType.Error, "err"));
		}

		[Fact]
		public void OutputUpToTheStreamsEndIsReportedBeforeTheExit()
		{
			var reports = new Reports();

			// The shell exits at once; the child it leaves writes the last line a moment later.
			var exitCode = MoreProcess.CreateProcess(Shell("(sleep 0.3; echo last) & exit 0"), reports).Result;

			Assert.Equal(0, exitCode);
			Assert.True(reports.Has(ProcessProgressInfoType.Output, "last"));
			// The exit is reported after all output, including the line the child wrote after the
			// shell ended.
			Assert.Equal(ProcessProgressInfoType.Exited, reports.Items.Last().Type);
		}

		[Fact]
		public void AProcessPastItsTimeoutIsKilledAndGivesMinusOne()
		{
			var psi = Shell("sleep 30");
			var stopwatch = Stopwatch.StartNew();

			// No progress is given, and there is a 200 ms timeout, far shorter than the 30-second
			// sleep.
			var exitCode = MoreProcess.CreateProcess(psi, null, 200).Result;

			Assert.Equal(-1, exitCode);
			// Finishing well before 30 seconds shows that the process was killed and not waited
			// for.
			Assert.True(stopwatch.Elapsed < TimeSpan.FromSeconds(10));
		}

		[Fact]
		public void AProgramThatIsNotThereFailsToStart()
		{
			// CreateProcess starts the process before it returns its task, so the failure is thrown.
			var exception = Record.Exception(() => { MoreProcess.CreateProcess(new ProcessStartInfo("/no/such/program"), null); });

			Assert.IsType<Win32Exception>(exception);
		}

		[Fact]
		public void WhenExitedCompletesWhenTheProcessEnds()
		{
			// Started directly, without CreateProcess, to show that WhenExited works on any
			// Process.
			var process = Process.Start(Shell("sleep 0.2"));

			var exited = MoreProcess.WhenExited(process);

			Assert.True(exited.Wait(5000));
			Assert.True(process.HasExited);
		}
	}
}
