/*
 * Wraps another Json.NET converter and forwards each member to it: CanRead, CanWrite, CanConvert,
 * ReadJson and WriteJson. This lets the wrapper stand in the inner converter's place. Read and
 * write failures are logged under the inner converter's class name, together with the type and the
 * JSON path, and are then rethrown with a bare throw.
 */
using System;
using Ixtarex.CaptainPlanet;
using Ixtarex.Logs;
using Newtonsoft.Json;

namespace Game.Utils.JsonConverters
{
	public class LoggedConverter : JsonConverter
	{
		private readonly JsonConverter innerConverter;

		public LoggedConverter(JsonConverter innerConverter)
		{
			this.innerConverter = innerConverter;
		}

		public override bool CanRead => innerConverter.CanRead;

		public override bool CanWrite => innerConverter.CanWrite;

		/// <summary>
		/// A failure of the wrapped converter is logged with the JSON path, then thrown on.
		/// </summary>
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			try
			{
				innerConverter.WriteJson(writer, value, serializer);
			}
			catch (Exception e)
			{
				// Because of value?., a null value is still logged, with an empty type name.
				Log.Error(innerConverter.GetType().Name, "Could not write " + value?.GetType().Name + " at '" + writer.Path + "'", e);
				throw;
			}
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			try
			{
				return innerConverter.ReadJson(reader, objectType, existingValue, serializer);
			}
			catch (Exception e)
			{
				Log.Error(innerConverter.GetType().Name, "Could not read " + objectType.Name + " at '" + reader.Path + "'", e);
				throw;
			}
		}

		public override bool CanConvert(Type objectType) => innerConverter.CanConvert(objectType);
	}
}
