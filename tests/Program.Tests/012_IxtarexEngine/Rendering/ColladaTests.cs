/*
 * Round-trips a scene through COLLADA and checks layer filtering. The first test writes two placed
 * triangle meshes with ColladaWriter, reads them back with ColladaTemplateReader, and converts the
 * resulting template to a GameObject tree. The second test reads hand-written XML while excluding
 * one layer. Both tests map NativeStandIn and run TemplateSystem's static constructor before
 * converting, and both delete their temporary file in a finally block.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Xunit;

namespace Program.Tests.Rendering
{
	/// <summary>
	/// A COLLADA file written with its meshes placed in its scene is read back as a template
	/// of game objects, one a node, named and placed as the nodes are; a node of an excluded layer
	/// is left out.
	/// </summary>
	public class ColladaTests
	{
		[Fact]
		public void AWrittenSceneIsReadBackAsObjectsPlacedAsItsNodes()
		{
			Stubs.NativeStandIn.Map(typeof(GameObject).Assembly);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TemplateSystem).TypeHandle);
			// Names the output ".zae". The checks below open it as a zip archive that holds a
			// "MyModel.dae" entry.
			string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".zae");
			var triangle = new[] { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(0, 1, 0) };
			try
			{
				using (var writer = new ColladaWriter(file))
				{
					// Each mesh is given a position, a rotation and a scale; the positions are
					// read back below as the children's local positions.
					writer.AddGeometry("Roof", triangle, new Vector3(1, 2, 3), Quaternion.Identity, Vector3.One);
					writer.AddGeometry("Floor", triangle, new Vector3(0, -1.5f, 0), Quaternion.Identity, Vector3.One);
				}
				using (var archive = ZipFile.OpenRead(file))
				using (var reader = new StreamReader(archive.GetEntry("MyModel.dae").Open()))
					Assert.Contains("<triangles material=\"DefaultMaterial\" count=\"1\">", reader.ReadToEnd());

				// An empty exclusion list keeps every node.
				var scene = (GameObject)new ColladaTemplateReader(file, new List<string>()).ReadDefaultTemplate().ConvertToNodeType(new TemplateContext(), typeof(GameObject));

				// The scene object takes the file name without its extension.
				Assert.Equal(Path.GetFileNameWithoutExtension(file), scene.Name);
				Assert.Equal(new[] { "Roof", "Floor" }, new[] { scene.Children[0].Name, scene.Children[1].Name });
				Assert.Equal(new Vector3(1, 2, 3), scene.GetChild("Roof").LocalPosition);
				Assert.Equal(new Vector3(0, -1.5f, 0), scene.GetChild("Floor").LocalPosition);
			}
			finally
			{
				File.Delete(file);
			}
		}

		[Fact]
		public void TheNodesOfAnExcludedLayerAreLeftOut()
		{
			Stubs.NativeStandIn.Map(typeof(GameObject).Assembly);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TemplateSystem).TypeHandle);
			string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".dae");
			// Lamp is on layer "night", Wall has only an id, and Door, nested inside Wall, is on
			// layer "day".
			File.WriteAllText(file, @"<?xml version=""1.0""?>
<COLLADA xmlns=""http://www.collada.org/2005/11/COLLADASchema"" version=""1.4.1"">
  <library_visual_scenes><visual_scene id=""Scene"">
    <node name=""Lamp"" layer=""night""><translate>0 3 0</translate></node>
    <node id=""Wall""><node name=""Door"" layer=""day""/></node>
  </visual_scene></library_visual_scenes>
</COLLADA>");
			try
			{
				var reader = new ColladaTemplateReader(file, new List<string> { "night" });
				var scene = (GameObject)reader.ReadDefaultTemplate().ConvertToNodeType(new TemplateContext(), typeof(GameObject));

				// Layer names come back in document order, the excluded layer included.
				Assert.Equal(new[] { "night", "day" }, reader.GetLayerNames());
				// Lamp is dropped as part of "night", and Wall is named from its id because it has
				// no name.
				Assert.Equal("Wall", Assert.Single(scene.Children).Name);
				Assert.Equal("Door", Assert.Single(scene.GetChild("Wall").Children).Name);
			}
			finally
			{
				File.Delete(file);
			}
		}
	}
}
