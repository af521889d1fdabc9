/*
 * Provides a th-TH culture that formats dates and times with Thai day and month names,
 * Gregorian-style patterns and Sunday as the first day of the week. The static constructor builds
 * the shared DateTimeFormatInfo once, and each instance installs its own copy of it.
 */
using System;
using System.Globalization;
using System.Runtime;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	public class ThaiCulture : CultureInfo
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		static ThaiCulture()
		{
			// A new DateTimeFormatInfo starts from invariant settings, so only the patterns and
			// names set here differ. Each month-name array needs 13 entries, and the empty
			// thirteenth entry covers 12-month calendars.
			DateTimeFormatInfo dateTimeFormat = new DateTimeFormatInfo
			{
				LongDatePattern = "d MMMM yyyy",
				LongTimePattern = "h:mm:ss tt",
				MonthDayPattern = "dd MMMM",
				ShortDatePattern = "d/M/yyyy",
				ShortTimePattern = "h:mm tt",
				YearMonthPattern = "MMMM yyyy",
				AbbreviatedDayNames = new string[7] { "อา.", "จ.", "อ.", "พ.", "พฤ.", "ศ.", "ส." },
				DayNames = new string[7] { "อาทิตย์", "จันทร์", "อังคาร", "พุธ", "พฤหัสบดี", "ศุกร์", "เสาร์" },
				AbbreviatedMonthGenitiveNames = new string[13]
				{
					"ม.ค.", "ก.พ.", "มี.ค.", "เม.ย.", "พ.ค.", "มิ.ย.", "ก.ค.", "ส.ค.", "ก.ย.", "ต.ค.",
					"พ.ย.", "ธ.ค.", ""
				},
				MonthGenitiveNames = new string[13]
				{
					"มกราคม", "กุมภาพันธ์", "มีนาคม", "เมษายน", "พฤษภาคม", "มิถุนายน", "กรกฎาคม", "สิงหาคม", "กันยายน", "ตุลาคม",
					"พฤศจิกายน", "ธันวาคม", ""
				},
				AbbreviatedMonthNames = new string[13]
				{
					"ม.ค.", "ก.พ.", "มี.ค.", "เม.ย.", "พ.ค.", "มิ.ย.", "ก.ค.", "ส.ค.", "ก.ย.", "ต.ค.",
					"พ.ย.", "ธ.ค.", ""
				},
				MonthNames = new string[13]
				{
					"มกราคม", "กุมภาพันธ์", "มีนาคม", "เมษายน", "พฤษภาคม", "มิถุนายน", "กรกฎาคม", "สิงหาคม", "กันยายน", "ตุลาคม",
					"พฤศจิกายน", "ธันวาคม", ""
				},
				FirstDayOfWeek = DayOfWeek.Sunday
			};
			new CultureInfo("th-TH") { DateTimeFormat = dateTimeFormat };
			thaiDateTimeFormat = dateTimeFormat;
		}

		/// <summary>
		/// The Thai names and patterns on the Gregorian calendar, which every ThaiCulture takes.
		/// </summary>
		private static readonly DateTimeFormatInfo thaiDateTimeFormat;

		public ThaiCulture()
			: base("th-TH")
		{
			// The clone is writable and belongs to this instance alone, so changing one culture's
			// format never touches the shared static one or any other instance.
			DateTimeFormat = (DateTimeFormatInfo)thaiDateTimeFormat.Clone();
		}
	}
}
