using System;
using System.Linq;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Threading;
using System.Runtime.CompilerServices;

namespace Ixtarex.Util
{
	public static class MoreProcess
	{
		/// <summary>
		/// Returns -1 if it was cancelled or took too long to complete
		/// </summary>
		public static Task<int> CreateProcess(
			ProcessStartInfo psi,
			IProgress<ProcessProgressInfo> progress,
			TimeSpan timeout = default(TimeSpan),
			bool shellExecute = false,
			object debugInfo = null)
		{
			// Completed by whichever comes first, exit or timeout. TrySetResult lets the later one
			// be ignored.
			var tskCompletion = new TaskCompletionSource<int>();
			// Set once the redirected output is being read, which the exit waits for.
			var reading = new ManualResetEventSlim(shellExecute);

			// debugInfo is used only when it is an Action<object>; anything else discards the log
			// lines.
			var debuggerFunc = debugInfo != null && debugInfo is Action<object>?(Action<object>) debugInfo : NullDebugger;

			var process = new Process();
			process.EnableRaisingEvents = true;
			// This shares the caller's object, so the flags set next are written back into psi.
			process.StartInfo = psi;
			process.StartInfo.UseShellExecute = shellExecute;
			// Redirection needs UseShellExecute off. In shell mode no output is streamed, and
			// progress only receives Exited.
			process.StartInfo.RedirectStandardError = !shellExecute;
			process.StartInfo.RedirectStandardOutput = !shellExecute;
			Debug.Assert(psi.EnvironmentVariables.Count > 0);
			process.ErrorDataReceived +=
				(s, e) =>
				{
					if (progress == null)
					{
						return;
					}

					// A null Data marks the end of the stream and is not reported.
					if (e.Data != null)
					{
						progress.Report(
							new ProcessProgressInfo
							{
								Type = ProcessProgressInfoType.Error,
								Data = e.Data
							});
					}
				};
			process.OutputDataReceived +=
				(s, e) =>
				{
					if (progress == null)
					{
						return;
					}

					if (e.Data != null)
					{
						progress.Report(
							new ProcessProgressInfo
							{
								Type = ProcessProgressInfoType.Output,
								Data = e.Data
							});
					}
				};
			process.Exited +=
				(s, e) =>
				{
					// Outside shell mode the output is read to its end before the exit is
					// reported: WaitForExit without a timeout returns once both streams ended.
					if (!shellExecute)
					{
						reading.Wait();
						process.WaitForExit();
					}

					if (progress == null)
					{
						tskCompletion.TrySetResult(process.ExitCode);
						return;
					}

					progress.Report(
						new ProcessProgressInfo
						{
							Type = ProcessProgressInfoType.Exited,
							Data = process.ExitCode
						});

					tskCompletion.TrySetResult(process.ExitCode);
				};

			process.Start();
			// Set after Start, because the priority can only be changed on a running process. A
			// process that has already exited, or a user without the right to raise priorities,
			// keeps the normal priority.
			try
			{
				process.PriorityClass = ProcessPriorityClass.High;
			}
			catch (Exception e) when (e is InvalidOperationException || e is System.ComponentModel.Win32Exception)
			{
				debuggerFunc("Process " + process.Id + " keeps its priority: " + e.Message);
			}

			debuggerFunc("Process " + process.Id + " started with command: [" +
				psi.FileName + "] and arguments: [" + psi.Arguments + "]");
			debuggerFunc("Process " + process.Id + " WorkingDirectory: " + psi.WorkingDirectory);
			// Only the variable names are logged, not their values.
			debuggerFunc("Process " + process.Id + " EnvironmentVariables:\n" +
				string.Join("\n", psi.EnvironmentVariables.Keys.Cast<string>().ToArray()));

			if (!shellExecute)
			{
				process.BeginErrorReadLine();
				process.BeginOutputReadLine();
				reading.Set();
			}

			// A zero or negative timeout, including the default, waits without limit.
			if (timeout <= TimeSpan.Zero)
				return tskCompletion.Task;

			var timeoutSource = new CancellationTokenSource(timeout);
			timeoutSource.Token.Register(
				() =>
				{
					// If the process has already exited, its own exit code stands.
					if (!process.HasExited)
					{
						// Settled first, so that the exit the kill causes can't report its own code.
						tskCompletion.TrySetResult(-1);
						KillProcess(process, 0);
					}
				});

			return tskCompletion.Task;
		}

		/// <summary>
		/// Returns -1 if it was cancelled or took too long to complete
		/// </summary>
		public static Task<int> CreateProcess(
			ProcessStartInfo psi,
			IProgress<ProcessProgressInfo> progress,
			int timeout,
			bool shellExecute = false,
			object debugInfo = null)
		{
			// Milliseconds: 30000 gives a 30 second limit, and 0 disables it.
			return CreateProcess(
				psi,
				progress,
				TimeSpan.FromMilliseconds(timeout),
				shellExecute,
				debugInfo);
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		static void NullDebugger(object arg)
		{
		}

		public static void KillProcess(Process process, int arg)
		{
			process.Kill();
		}

		public static Task WhenExited(Process process)
		{
			var tskCompletion = new TaskCompletionSource<object>();
			// Exited is only raised when this is true.
			process.EnableRaisingEvents = true;
			process.Exited += (s, e) => tskCompletion.SetResult(null);
			return tskCompletion.Task;
		}
	}
}
