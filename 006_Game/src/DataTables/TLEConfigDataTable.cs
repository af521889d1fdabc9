/*
 * Loads the time-limited event config from its table and notifies listeners after each reload.
 * OnTableRefreshed converts the table's rows to TLEConfigData and keeps only the first, or null
 * when there are none. It then raises OnRefreshed. TLEConfigData's fields carry [JsonProperty],
 * which lets Json.NET fill them even though their setters are private. Its computed members turn
 * the stored millisecond timestamps into DateTimeOffset values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;
using Newtonsoft.Json;

namespace Game.DataTables
{
	public class TLEConfigDataTable : CrmTableComponent, IFastAccess
	{
		public TLEConfigData TLEConfig { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnTableRefreshed()
		{
			// The table's row is the config of the time-limited event.
			TLEConfig = Refresh<List<TLEConfigData>, TLEConfigData>().FirstOrDefault();
			// Raised only after TLEConfig is assigned, so handlers read the new config. The args
			// are empty, so handlers must read TLEConfig from the sender. With no subscribers the
			// null check skips the call.
			OnRefreshed?.Invoke(this, EventArgs.Empty);
		}

		public event EventHandler OnRefreshed;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TLEConfigDataTable()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}

		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		public class TLEConfigData
		{
			[JsonProperty]
			public string TLEActiveEventName { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

			[JsonProperty]
			public long TLEStartTime { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

			[JsonProperty]
			public long TLEEndTime { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

			[JsonProperty]
			public int UnlockLevel { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

			[JsonProperty]
			public string FreeCharacter { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

			[JsonProperty]
			public string ExtraCharacter { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

			/// <summary>
			/// The event's name and times (the start and end in milliseconds since 1970), the days
			/// before the start that it is announced, its end-time check, and its level line.
			/// </summary>
			public string Name => TLEActiveEventName;
			/// <summary>
			/// Returns the same field as Name.
			/// </summary>
			public string EventName => TLEActiveEventName;
			/// <summary>
			/// Gives a value at offset zero. For example, a TLEStartTime of 86400000 is one day
			/// after the Unix epoch. Values outside DateTimeOffset's range make this throw
			/// ArgumentOutOfRangeException.
			/// </summary>
			public DateTimeOffset StartTime => DateTimeOffset.FromUnixTimeMilliseconds(TLEStartTime);
			public DateTimeOffset EndTime => DateTimeOffset.FromUnixTimeMilliseconds(TLEEndTime);
			[JsonProperty]
			public int ReminderDays { private set; get; }
			[JsonProperty]
			public bool IsNotEndTimeValid { private set; get; }
			/// <summary>
			/// Starts as an empty string, so it stays non-null when the row omits it.
			/// </summary>
			[JsonProperty]
			public string EventCheck { private set; get; } = "";
			[JsonProperty]
			public string LevelLineName { private set; get; }
			[JsonProperty]
			public string LevelLineBasePath { private set; get; }
			[JsonProperty]
			public string LevelLineScriptsParentNodeName { private set; get; }

			[MethodImpl(MethodImplOptions.NoInlining)]
			public TLEConfigData()
			{
			}
		}
	}
}
