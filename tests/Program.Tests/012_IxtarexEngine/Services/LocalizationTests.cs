/*
 * Tests LocId parsing, StringTable lookup, ThaiCulture date formatting and
 * LocalizationFormatterComponent's per-language lookup. The last test builds a temporary tree with
 * one folder per language code, each holding a Menus.json table. It points the formatter at that
 * tree and deletes the tree in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ixtarex.Engine;
using Xunit;

namespace Program.Tests.Services
{
	/// <summary>
	/// Text ids name a table and a string ("table:string"), or a string alone; an id with no string
	/// is not valid. Thai dates keep the Gregorian year with Thai names.
	/// </summary>
	public class LocalizationTests
	{
		[Fact]
		public void FullIdSplitsIntoTableAndStringAndBack()
		{
			LocId id = LocId.FromString("Menus:UI_YES");

			Assert.Equal("Menus", id.TableId);
			Assert.Equal("UI_YES", id.StringId);
			Assert.Equal("Menus:UI_YES", id.FullId);
			Assert.True(id.Valid);
			// CompareTo gives 0 for the same table and string built through the constructor, so a
			// parsed id and a constructed id compare equal.
			Assert.Equal(0, id.CompareTo(new LocId("Menus", "UI_YES")));
		}

		[Fact]
		public void IdWithoutTableOrStringFollowsTheRules()
		{
			LocId plain = LocId.FromString("Characters_1_Name");
			// With no colon, the whole text is the string id and the table is null; FullId then
			// gives the text back unchanged.
			Assert.Null(plain.TableId);
			Assert.Equal("Characters_1_Name", plain.FullId);

			Assert.False(LocId.None.Valid);
			// An id that ends at its colon has no string, so it is not valid.
			Assert.False(LocId.FromString("Menus:").Valid);
			Assert.False(new LocId(null).Valid);
		}

		[Fact]
		public void StringTableFindsItsTextsAndNoneForAMissingId()
		{
			var table = new StringTable { TableId = "Menus", StringMap = new Dictionary<string, string> { { "UI_YES", "Yes" } } };

			Assert.Equal("Yes", table.GetString(LocId.FromString("Menus:UI_YES").StringId));
			Assert.Null(table.GetString("UI_NO"));
			Assert.Null(table.GetString(null));

			// A null map answers null rather than throwing.
			table.StringMap = null;
			Assert.Null(table.GetString("UI_YES"));
		}

		[Fact]
		public void ThaiCultureWritesThaiMonthsOnTheGregorianYear()
		{
			string text = new DateTime(2024, 1, 5).ToString("d MMMM yyyy", new ThaiCulture());

			// Thai month names with the year kept at 2024, not moved to the Thai calendar's own
			// year count.
			Assert.Equal("5 มกราคม 2024", text);
		}
	
		[Fact]
		public void TextsComeFromTheLanguagesTableElseFromTheDefaultLanguage()
		{
			Stubs.NativeStandIn.Map(typeof(LocId).Assembly);
			var tables = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			try
			{
				Directory.CreateDirectory(Path.Combine(tables, LanguageInfo.English.LanguageCode));
				Directory.CreateDirectory(Path.Combine(tables, LanguageInfo.French.LanguageCode));
				File.WriteAllText(Path.Combine(tables, LanguageInfo.English.LanguageCode, "Menus.json"), "{ \"UI_YES\": \"Yes\", \"UI_NO\": \"No\" }");
				File.WriteAllText(Path.Combine(tables, LanguageInfo.French.LanguageCode, "Menus.json"), "{ \"UI_YES\": \"Oui\" }");
				var formatter = new GameObject("Localization").AddComponent<LocalizationFormatterComponent>();
				formatter.TablesLocation = tables;
				formatter.ReturnsDefaultLanguageOnNotLocalized = true;

				// French has its own UI_YES. French lacks UI_NO, so that text falls back to
				// English, the default language. No language has a Credits table, so that lookup
				// gives null.
				Assert.Equal("Oui", formatter.GetString(LocId.FromString("Menus:UI_YES"), LanguageInfo.French));
				Assert.Equal("No", formatter.GetString(LocId.FromString("Menus:UI_NO"), LanguageInfo.French));
				Assert.Null(formatter.GetString(LocId.FromString("Credits:UI_NO"), LanguageInfo.French));

				// Without the fallback, a text missing in French is null.
				formatter.ReturnsDefaultLanguageOnNotLocalized = false;
				Assert.Null(formatter.GetString(LocId.FromString("Menus:UI_NO"), LanguageInfo.French));
			}
			finally
			{
				Directory.Delete(tables, true);
			}
		}
	}
}
