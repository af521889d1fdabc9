/*
 * Checks that a LocalStorageComponent saves its values to the file its FileName names, and that a
 * second component loads them back. Settings only makes FileName settable through Path.
 */
using System.IO;
using Ixtarex.Engine;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Program.Tests.Engine
{
	public class LocalStorageTests
	{
		class Settings : LocalStorageComponent
		{
			public string Path;

			public override string FileName { get { return Path; } }
		}

		public LocalStorageTests()
		{
			Stubs.NativeStandIn.Map(typeof(LocalStorageComponent).Assembly);
		}

		[Fact]
		public void ValuesSavedAreLoadedBackAndABrokenFileGivesNone()
		{
			var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".json");
			try
			{
				var saved = new GameObject("saved").AddComponent<Settings>();
				saved.Path = path;
				saved.Set("music", 0.5);
				// IsBackedUp turns true only once Save has written the file.
				Assert.False(saved.IsBackedUp);
				saved.Save();
				Assert.True(saved.IsBackedUp);

				var loaded = new GameObject("loaded").AddComponent<Settings>();
				loaded.Path = path;
				loaded.Load();
				Assert.Equal(0.5, (double)loaded.Get("music"));
				Assert.Null(loaded.Get("never-set"));

				// A file that is not valid JSON loads as no values, so even the key loaded before
				// now reads null.
				File.WriteAllText(path, "{ not json");
				loaded.Load();
				Assert.Null(loaded.Get("music"));
			}
			finally
			{
				File.Delete(path);
			}
		}
	}
}
