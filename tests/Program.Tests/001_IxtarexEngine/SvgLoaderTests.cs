using System.IO;
using Ixtarex.Engine;
using Program.Tests.GameModel;
using Xunit;

namespace Program.Tests.Svg
{
	/// <summary>
	/// The SVG loader reads its file when it is activated and again when the application reports
	/// that very file changed on disk, telling its listeners each time.
	/// </summary>
	public class SvgLoaderTests
	{
		[Fact]
		public void ReadsTheFileOnActivationAndReloadsWhenThatFileChanges()
		{
			var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(folder);
			var file = Path.Combine(folder, "Shape.svg");
			File.WriteAllText(file, "<svg xmlns=\"http://www.w3.org/2000/svg\"><rect width=\"4\" height=\"2\"/></svg>");
			try
			{
				GameRun.InWorld(application =>
				{
					var holder = new GameObject("svg");
					var loader = holder.AddComponent<SvgLoaderComponent>();
					loader.SvgFile = file;
					int reloads = 0;
					loader.OnSvgReloaded += () => reloads++;

					// The engine calls OnActivate when an object that has started is enabled again
					// (not at its first start), and the loader reads its file there.
					application.World.Root.AddChild(holder);
					holder.Enabled = false;
					Assert.Equal(0, reloads);
					holder.Enabled = true;
					Assert.Equal(1, reloads);

					// Another file changing leaves it alone; its own, named with other separators and case, reloads it.
					application.OnDataChanged(Path.Combine(folder, "Other.svg"));
					Assert.Equal(1, reloads);
					application.OnDataChanged(file.Replace('/', '\\').ToUpperInvariant());
					Assert.Equal(2, reloads);

					// A file that is gone keeps the shapes read last and tells nobody.
					File.Delete(file);
					application.OnDataChanged(file);
					Assert.Equal(2, reloads);
				});
			}
			finally
			{
				Directory.Delete(folder, true);
			}
		}
	}
}
