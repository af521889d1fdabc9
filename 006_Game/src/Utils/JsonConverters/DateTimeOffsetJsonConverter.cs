/*
 * Converts DateTimeOffset and DateTimeOffset? for Json.NET. It writes an invariant round-trip
 * string. On reading it takes whatever the reader produced: a null token, a value already parsed
 * as DateTimeOffset or DateTime, or a string parsed with round-trip styles.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;

namespace Game.Utils.JsonConverters
{
	public class DateTimeOffsetJsonConverter : JsonConverter
	{
		/// <summary>
		/// Written as a round-trip ("o") string, so the offset comes back with the time.
		/// </summary>
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			writer.WriteValue(((DateTimeOffset)value).ToString("o", CultureInfo.InvariantCulture));
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			// A null token becomes null only when the target is nullable. A plain DateTimeOffset
			// gets default(DateTimeOffset) instead.
			if (reader.TokenType == JsonToken.Null)
				return objectType == typeof(DateTimeOffset?) ? null : (object)default(DateTimeOffset);
			if (reader.Value is DateTimeOffset dateTimeOffset)
				return dateTimeOffset;
			// The DateTime's Kind picks the offset: Utc gives zero, and any other kind gets the
			// local offset.
			if (reader.Value is DateTime dateTime)
				return new DateTimeOffset(dateTime);
			return DateTimeOffset.Parse((string)reader.Value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
		}

		public override bool CanConvert(Type objectType) => objectType == typeof(DateTimeOffset) || objectType == typeof(DateTimeOffset?);
	}
}
