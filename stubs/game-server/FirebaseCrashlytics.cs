// Stand-in for the crash reporter (Crashlytics), a host that can't be had here: it sends
// nothing anywhere. Each error log the game hands it is kept, in order, for the run, and written
// to the standard error stream, so what would have been reported can be seen; the custom keys it
// is given are kept with their last values.
using System;
using System.Collections.Generic;

namespace Game.Firebase
{
	public static class FirebaseCrashlytics
	{
		private static readonly List<string> errors = new List<string>();

		/// <summary>
		/// The error logs received so far in this run, oldest first.
		/// </summary>
		public static IReadOnlyList<string> Errors
		{
			get
			{
				lock (errors)
					return errors.ToArray();
			}
		}

		private static readonly Dictionary<string, string> customKeys = new Dictionary<string, string>();

		/// <summary>
		/// The custom keys set so far, each with its last value, that a report would carry.
		/// </summary>
		public static IReadOnlyDictionary<string, string> CustomKeys
		{
			get
			{
				lock (customKeys)
					return new Dictionary<string, string>(customKeys);
			}
		}

		public static void SetCustomKey(string key, string value)
		{
			lock (customKeys)
				customKeys[key] = value;
		}

		public static void LogError(string message)
		{
			lock (errors)
				errors.Add(message);
			Console.Error.WriteLine("[crash reporter] " + message);
		}
	}
}
