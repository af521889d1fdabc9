/*
 * Turns bursts of Changed events into one ChangedWithCooldown event per file. The first event for
 * a name and change type stores its arguments in a FileChanged entry whose one-shot timer is
 * restarted by each repeat. When a timer runs out, the entry is dropped and those first arguments
 * are raised. The watcher's handler and the timer callback run on different threads and share the
 * entry list under one mutex.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Timers;
using System.Threading;
using System.Runtime.CompilerServices;

namespace Ixtarex.Util
{
	public class MoreFileSystemWatcher : FileSystemWatcher
	{
		/// <summary>
		/// Timer interval in milliseconds for entries created from now on. System.Timers.Timer
		/// rejects zero or less, so a positive value must be set before the first change arrives.
		/// </summary>
		int cooldownTime;
		List<FileChanged> filesChanged;
		Mutex filesChangedMutex;

		[MethodImpl (MethodImplOptions.NoInlining)]
		void MoreFileSystemWatcher_Changed (object sender, FileSystemEventArgs e)
		{
			filesChangedMutex.WaitOne ();
			var fileChanged = filesChanged.FirstOrDefault (x => x.FileSystemEventArg.Name == e.Name && x.FileSystemEventArg.ChangeType == e.ChangeType);
			if (fileChanged == null) {
				filesChanged.Add (new FileChanged (e, cooldownTime));
				fileChanged = filesChanged.FirstOrDefault (x => x.FileSystemEventArg.Name == e.Name && x.FileSystemEventArg.ChangeType == e.ChangeType);
				fileChanged.CooldownEnded += fileChanged_CooldownEnded;
			} else {
				// Stop then Start restarts the whole interval: with a 500 ms cooldown and writes
				// every 300 ms, nothing is raised until writes pause for 500 ms.
				fileChanged.ResetCooldown ();
			}
			filesChangedMutex.ReleaseMutex ();
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		void fileChanged_CooldownEnded (object sender, EventArgs e)
		{
			filesChangedMutex.WaitOne ();
			var fileChanged = sender as FileChanged;
			// Unhooked and removed before raising, so a later change to the same file starts a
			// fresh entry. The subscriber runs while the mutex is held.
			fileChanged.CooldownEnded -= fileChanged_CooldownEnded;
			filesChanged.Remove (fileChanged);
			if (changedWithCooldown != null) {
				changedWithCooldown (this, fileChanged.FileSystemEventArg);
			}
			filesChangedMutex.ReleaseMutex ();
		}

		public int FileChangedCooldown {
			[MethodImpl (MethodImplOptions.NoInlining)]
			set {
				cooldownTime = value;
			}
		}

		class FileChanged
		{
			public event EventHandler<FileSystemEventArgs> CooldownEnded;
			System.Timers.Timer cooldown;
			public FileSystemEventArgs FileSystemEventArg { [MethodImpl (MethodImplOptions.NoInlining)] private set;[MethodImpl (MethodImplOptions.NoInlining)]  get; }

			[MethodImpl (MethodImplOptions.NoInlining)]
			public FileChanged(FileSystemEventArgs e, int cooldownTime)
			{
				this.cooldown = new System.Timers.Timer(cooldownTime);
				this.cooldown.Elapsed += timer_Elapsed;
				this.cooldown.AutoReset = false;
				this.cooldown.Enabled = true;
				FileSystemEventArg = e;
			}

			[MethodImpl (MethodImplOptions.NoInlining)]
			public void ResetCooldown()
			{
				cooldown.Stop();
				cooldown.Start();
			}

			[MethodImpl (MethodImplOptions.NoInlining)]
			void timer_Elapsed(object sender, ElapsedEventArgs e)
			{
				if (CooldownEnded != null)
					CooldownEnded(this, FileSystemEventArg);
			}
		}

		[method: MethodImpl (MethodImplOptions.NoInlining)]
		private event EventHandler<FileSystemEventArgs> changedWithCooldown;
		public event EventHandler<FileSystemEventArgs> ChangedWithCooldown
		{
			[MethodImpl (MethodImplOptions.NoInlining)]
			add
			{
				changedWithCooldown += value;
			}
			[MethodImpl (MethodImplOptions.NoInlining)]
			remove
			{
				changedWithCooldown -= value;
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public MoreFileSystemWatcher ()
		{
			filesChanged = new List<FileChanged>();
			filesChangedMutex = new Mutex();
			this.Changed += MoreFileSystemWatcher_Changed;
		}
	}
}
