using System;
using System.Globalization;

namespace Ixtarex.CaptainPlanet
{
	/// <summary>
	/// A date written the way the store server's PHP writes it: "Y-m-d H:i:s" (for example
	/// "2021-03-31 23:59:59"), or a date alone, always in UTC.
	/// </summary>
	public struct DateTimePhp
	{
		static readonly string[] Formats = { "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd'T'HH:mm:ss", "yyyy-MM-dd" };

		readonly DateTime value;

		public DateTimePhp(DateTime value)
		{
			this.value = value;
		}

		/// <summary>
		/// False for a null or malformed string; result is then default, whose ToDateTime is
		/// DateTime.MinValue.
		/// </summary>
		public static bool TryParse(string text, out DateTimePhp result)
		{
			DateTime parsed;
			if (text != null && DateTime.TryParseExact(text.Trim(), Formats, CultureInfo.InvariantCulture,
				DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out parsed))
			{
				result = new DateTimePhp(parsed);
				return true;
			}
			result = default(DateTimePhp);
			return false;
		}

		public DateTime ToDateTime()
		{
			return value;
		}
	}
}
