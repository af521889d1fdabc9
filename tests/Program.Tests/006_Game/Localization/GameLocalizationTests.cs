using System.IO;
using Game.Components;
using Ixtarex.Engine;
using Xunit;

namespace Program.Tests.GameModel
{
	/// <summary>
	/// G43 (language): the game's localization on the player's object registers the languages the
	/// game supports, else requires the default one; changing its language changes the strings the
	/// game reads from the game definition's string tables.
	/// </summary>
	[Collection("Start")]
	public class GameLocalizationTests
	{
		[Fact]
		public void WithNoLanguageSupportedTheDefaultIsRequiredAndAChangedLanguageChangesTheStrings()
		{
			GameRun.InWorld(application =>
			{
				string tables = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
				try
				{
					Directory.CreateDirectory(Path.Combine(tables, "en"));
					Directory.CreateDirectory(Path.Combine(tables, "fr"));
					File.WriteAllText(Path.Combine(tables, "en", "Menus.json"), "{ \"UI_YES\": \"Yes\" }");
					File.WriteAllText(Path.Combine(tables, "fr", "Menus.json"), "{ \"UI_YES\": \"Oui\" }");
					application.GameDefinition.AddComponent<LocalizationFormatterComponent>().TablesLocation = tables;

					var localization = RewardFacadeTests.AddPlayer(application).AddComponent<GameLocalizationComponent>();

					Assert.Same(LanguageInfo.English, localization.RequiredLanguage);
					Assert.Equal("Yes", localization.GetTextLocalizedValueForKey("Menus:UI_YES"));

					localization.SetLanguage("fr");
					Assert.Equal("Oui", localization.GetTextLocalizedValueForKey("Menus:UI_YES"));
				}
				finally
				{
					Directory.Delete(tables, true);
				}
			});
		}
	}
}
