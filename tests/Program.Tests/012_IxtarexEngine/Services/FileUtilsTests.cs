/*
 * Writes a small JSON file to a random temp path and sets one existing key and one new key through
 * FileUtils.SetValueInJsonFile. It then checks the updated, untouched and added values, deleting
 * the file in finally.
 */
using System.IO;
using Ixtarex.Engine;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Program.Tests.Engine
{
	public class FileUtilsTests
	{
		[Fact]
		public void SettingAKeyOfAJsonFileKeepsTheOtherKeys()
		{
			var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".json");
			try
			{
				File.WriteAllText(path, "{ \"volume\": 3, \"language\": \"en\" }");

				FileUtils.SetValueInJsonFile(path, "volume", 7);
				FileUtils.SetValueInJsonFile(path, "music", true);

				var saved = JObject.Parse(File.ReadAllText(path));
				Assert.Equal(7, (int)saved["volume"]);
				Assert.Equal("en", (string)saved["language"]);
				Assert.True((bool)saved["music"]);
			}
			finally
			{
				File.Delete(path);
			}
		}
	}
}
