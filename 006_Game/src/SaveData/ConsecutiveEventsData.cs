using System;
using System.Collections.Generic;

namespace Game.SaveData
{
	/// <summary>
	/// For each event by name, the last day it was played and the days in a row.
	/// </summary>
	public class ConsecutiveEventsData : Dictionary<string, ConsecutiveEventsData.Entry>
	{
		public class Entry
		{
			public DateTimeOffset LastDate { get; set; }

			public int Consecutives { get; set; }
		}

		/// <summary>
		/// The event's entry, added empty when the event has none yet.
		/// </summary>
		public Entry TryGetValue(string name)
		{
			if (!TryGetValue(name, out Entry entry))
				this[name] = entry = new Entry();
			return entry;
		}
	}
}
