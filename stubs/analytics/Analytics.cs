// Stand-in for the analytics service the game reports to, a host that can't be had here: it sends
// nothing. Each event it is given is written to the standard error stream as one line, so what
// would have been reported can be seen.
using System;

namespace Game.Tracking
{
	public class Analytics
	{
		public enum LogCategory
		{
			System
		}

		public enum LoggerType
		{
		}

		public enum Collection
		{
		}

		public static Analytics Instance { get; } = new Analytics();

		/// <summary>
		/// The keys of the events and extra information the game reports.
		/// </summary>
		public const string kLoadingLevel = "LoadingLevel";
		public const string kCollectable = "Collectable";

		/// <summary>
		/// Extra information the game adds to the events it reports next, by key.
		/// </summary>
		public static readonly System.Collections.Generic.Dictionary<string, string> ExtraInformation = new System.Collections.Generic.Dictionary<string, string>();

		public void Log(string eventName, int category)
		{
			Console.Error.WriteLine("[analytics] " + (LogCategory)category + ": " + eventName);
		}

		public void Log(string eventName, LogCategory category)
		{
			Log(eventName, (int)category);
		}

		public void LogOnlineEvent(LogCategory category, LoggerType loggerType, Collection collection, ADF.MessageType messageType, string eventName, string eventDetails, int eventValue)
		{
			Console.Error.WriteLine("[analytics] " + category + ": " + eventName + " " + eventDetails + " " + eventValue);
		}

		public void OnlineLogin(ulong localId, string id, string ip, string isp, string location)
		{
			Console.Error.WriteLine("[analytics] online login " + id);
		}

		public void OnlineDisconnect(ulong localId, string reason, float time, string scene, string performanceCategory)
		{
			Console.Error.WriteLine("[analytics] online " + reason + " in " + scene);
		}
	}
}
