/*
 * Reaches the internal listener registry by reflection, adds a listener for one bank file in a
 * fresh temporary folder, and registers a DispatchProxy recorder as its change handler. Three
 * writes to the bank must produce a single OnChanged, and a write to another file in the folder
 * none. Replacing the bank by renaming a draft onto its name must produce an OnRenamed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using Xunit;

namespace Program.Tests.VSS
{
	/// <summary>
	/// A sound bank changed on disk reaches the components that watch it (the bank and the
	/// settings components register as IVssFileSystemChangeHandler), in one batch once the file
	/// has been quiet for a second. The listener and the handler interface are internal, so the
	/// test reaches them as the components do, through VssFileSystemListener.GetInstance().
	/// </summary>
	public class BankWatchTests : IDisposable
	{
		/// <summary>
		/// DispatchProxy.Create returns a Recorder that implements the internal handler interface.
		/// Every call to it is logged as the method name plus the Name of its FileSystemEventArgs
		/// argument, and returns null. Calls is locked here and by the polling test thread.
		/// </summary>
		public class Recorder : DispatchProxy
		{
			public readonly List<string> Calls = new List<string>();

			protected override object Invoke(MethodInfo targetMethod, object[] args)
			{
				lock (Calls)
				{
					Calls.Add(targetMethod.Name + " " + ((FileSystemEventArgs)args[0]).Name);
				}
				return null;
			}
		}

		/// <summary>
		/// A unique folder for each test instance, deleted together with its contents in Dispose.
		/// </summary>
		readonly string folder = Path.Combine(Path.GetTempPath(), "vss-" + Guid.NewGuid().ToString("N"));

		public BankWatchTests()
		{
			Directory.CreateDirectory(folder);
		}

		public void Dispose()
		{
			Directory.Delete(folder, true);
		}

		/// <summary>
		/// Polls every 50 ms until count calls have arrived or 10 seconds pass. It then waits 300
		/// ms more, so that any surplus call can still arrive and fail an exact comparison, and
		/// returns a copy.
		/// </summary>
		static List<string> WaitFor(Recorder recorder, int count)
		{
			DateTime end = DateTime.UtcNow.AddSeconds(10);
			while (DateTime.UtcNow < end)
			{
				lock (recorder.Calls)
				{
					if (recorder.Calls.Count >= count)
						break;
				}
				Thread.Sleep(50);
			}
			Thread.Sleep(300);
			lock (recorder.Calls)
			{
				return new List<string>(recorder.Calls);
			}
		}

		[Fact]
		public void ChangesToTheWatchedBankArriveOnceABatchAndRenamesAsRenames()
		{
			Assembly program = typeof(Ixtarex.VSS.Console).Assembly;
			Type listenerType = program.GetType("Ixtarex.VSS.VssFileSystemListener");
			object registry = listenerType.GetMethod("GetInstance").Invoke(null, null);
			MethodInfo find = registry.GetType().GetMethod("FindVssFileSystemListener");
			// Before the add the registry finds nothing for this folder and file; afterwards it
			// returns the same listener.
			Assert.Null(find.Invoke(registry, new object[] { folder, "info.vssbnk" }));
			object listener = registry.GetType().GetMethod("AddVssFileSystemListener").Invoke(registry, new object[] { folder, "info.vssbnk" });
			Assert.Same(listener, find.Invoke(registry, new object[] { folder, "info.vssbnk" }));

			Recorder recorder = (Recorder)DispatchProxy.Create(program.GetType("Ixtarex.VSS.IVssFileSystemChangeHandler"), typeof(Recorder));
			listenerType.GetMethod("RegisterFileSystemChangeHandler").Invoke(listener, new object[] { recorder });

			string bank = Path.Combine(folder, "info.vssbnk");
			File.WriteAllText(bank, "one");
			File.AppendAllText(bank, "two");
			File.AppendAllText(bank, "three");
			File.WriteAllText(Path.Combine(folder, "other.txt"), "not watched");
			Assert.Equal(new[] { "OnChanged info.vssbnk" }, WaitFor(recorder, 1));

			lock (recorder.Calls)
				recorder.Calls.Clear();
			string draft = Path.Combine(folder, "draft.tmp");
			File.WriteAllText(draft, "four");
			File.Move(bank, Path.Combine(folder, "old.bak"));
			File.Move(draft, bank);
			// The check only requires an OnRenamed for the bank's name to be among the calls.
			Assert.Contains("OnRenamed info.vssbnk", WaitFor(recorder, 1));
		}
	}
}
