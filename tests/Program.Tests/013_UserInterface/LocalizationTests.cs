using System.IO;
using Ixtarex.Engine;
using Program.Tests.GameModel;
using Xunit;

namespace Program.Tests.UserInterface
{
	/// <summary>
	/// The screens' texts set in code come from the string tables of the game definition's
	/// localization formatter, as the engine's do.
	/// </summary>
	[Collection("Start")]
	public class LocalizationTests
	{
		[Fact]
		public void AScreensTextComesFromTheGameDefinitionsStringTables()
		{
			GameRun.InWorld(application =>
			{
				string tables = GameLocalizationTests.Folder(("en/Menus.json", "{ \"UI_YES\": \"Yes\" }"));
				application.GameDefinition.AddComponent<LocalizationFormatterComponent>().TablesLocation = tables;
				new GameObject(application.World, "Localization").AddComponent<LocalizationComponent>().SetLanguage(LanguageInfo.English, forceUpdate: true);

				Assert.Equal("Yes", global::UserInterface.Localization.Get("Menus:UI_YES"));
				Assert.Null(global::UserInterface.Localization.Get("Menus:UI_NO"));
				Directory.Delete(tables, true);
			});
		}
	}
}
