using System.IO;
using Game.Components;
using Game.DataTables;
using Ixtarex.Engine;
using Xunit;

namespace Program.Tests.GameModel
{
	/// <summary>
	/// The game's localization on the player's object registers the languages the
	/// game supports, else requires the default one; changing its language changes the strings the
	/// game reads from the game definition's string tables, and an override row of the language
	/// (its code in upper case) replaces the text of a table as the table is loaded.
	/// </summary>
	[Collection("Start")]
	public class GameLocalizationTests
	{
		/// <summary>
		/// A new folder holding the files (their path under it, their text).
		/// </summary>
		internal static string Folder(params (string Path, string Text)[] files)
		{
			string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			foreach (var (path, text) in files)
			{
				Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(folder, path)));
				File.WriteAllText(Path.Combine(folder, path), text);
			}
			return folder;
		}

		[Fact]
		public void WithNoLanguageSupportedTheDefaultIsRequiredAndAChangedLanguageChangesTheStrings()
		{
			GameRun.InWorld(application =>
			{
				string tables = Folder(("en/Menus.json", "{ \"UI_YES\": \"Yes\" }"), ("fr/Menus.json", "{ \"UI_YES\": \"Oui\" }"));
				application.GameDefinition.AddComponent<LocalizationFormatterComponent>().TablesLocation = tables;

				var localization = RewardFacadeTests.AddPlayer(application).AddComponent<GameLocalizationComponent>();

				Assert.Same(LanguageInfo.English, localization.RequiredLanguage);
				Assert.Equal("Yes", localization.GetTextLocalizedValueForKey("Menus:UI_YES"));

				localization.SetLanguage("fr");
				Assert.Equal("Oui", localization.GetTextLocalizedValueForKey("Menus:UI_YES"));
				Directory.Delete(tables, true);
			});
		}

		[Fact]
		public void AnOverrideOfTheLanguageReplacesTheTextOfATableAsItIsLoadedAndOneInLowerCaseDoesNot()
		{
			GameRun.InWorld(application =>
			{
				string data = Folder(("fr/Menus.json", "{ \"UI_YES\": \"Oui\", \"UI_NO\": \"Non\" }"), ("extra-localizations/rows.json", @"[
					{ ""StringId"": ""UI_YES"", ""Language"": ""FR"", ""Text"": ""Oui !"" },
					{ ""StringId"": ""UI_NO"", ""Language"": ""fr"", ""Text"": ""Non !"" } ]"));
				application.FindSystem<FileSystemManager>().DataPathInfos.Insert(0, new FileSystemManager.DataPathInfo(data, false));
				application.GameDefinition.AddComponent<LocalizationFormatterComponent>().TablesLocation = data;
				var player = RewardFacadeTests.AddPlayer(application);
				player.AddComponent<LocalizationOverrideDataTable>();
				var localization = player.AddComponent<GameLocalizationComponent>();

				// The override rows load at the next frame.
				application.World.Update(0);
				application.World.Context.Update();
				localization.SetLanguage("fr");

				Assert.Equal("Oui !", localization.GetTextLocalizedValueForKey("Menus:UI_YES"));
				Assert.Equal("Non", localization.GetTextLocalizedValueForKey("Menus:UI_NO"));
				Directory.Delete(data, true);
			});
		}
	}
}
