using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Engine;
using Program.Tests.GameModel;
using Program.Tests.Physics;
using Xunit;

namespace Program.Tests.Svg
{
	/// <summary>
	/// The SVG loader reads its file when it is activated and again when the application reports
	/// that very file changed on disk, telling its listeners each time.
	/// </summary>
	public unsafe class SvgLoaderTests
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

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static int OneShape(IntPtr self) { return 1; }

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static int Square(IntPtr self, int shape, int path, IntPtr points, int max)
		{
			var square = new[] { 0f, 0f, 4f, 0f, 4f, 4f, 0f, 4f };
			Marshal.Copy(square, 0, points, square.Length);
			return square.Length / 2;
		}

		/// <summary>
		/// An SVG component on the loader's object takes the loader's first shape as its control
		/// points each time the file is read.
		/// </summary>
		[Fact]
		public void AnSvgComponentTakesTheShapeOfTheFileItsLoaderReads()
		{
			var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(folder);
			var file = Path.Combine(folder, "Shape.svg");
			File.WriteAllText(file, "<svg xmlns=\"http://www.w3.org/2000/svg\"><rect width=\"4\" height=\"4\"/></svg>");
			StandInOverrides.Set("SvgLoaderComponent_GetShapeCount", (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, int>)&OneShape);
			StandInOverrides.Set("SvgLoaderComponent_GetPoints", (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, int, int, IntPtr, int, int>)&Square);
			try
			{
				GameRun.InWorld(application =>
				{
					var holder = new GameObject("svg");
					var loader = holder.AddComponent<SvgLoaderComponent>();
					var svg = holder.AddComponent<SvgComponent>();
					loader.SvgFile = file;
					application.World.Root.AddChild(holder);
					holder.Enabled = false;
					holder.Enabled = true;

					Assert.Equal(new List<Vector2> { new Vector2(0, 0), new Vector2(4, 0), new Vector2(4, 4), new Vector2(0, 4) }, svg.ControlPoints);
				});
			}
			finally
			{
				StandInOverrides.Set("SvgLoaderComponent_GetShapeCount", IntPtr.Zero);
				StandInOverrides.Set("SvgLoaderComponent_GetPoints", IntPtr.Zero);
				Directory.Delete(folder, true);
			}
		}
	}
}
