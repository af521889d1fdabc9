/*
 * Writes template content to temporary files as BSON, loads them through the template manager, and
 * checks the resulting TObject tree. It also checks that the manager returns the same object for a
 * path it has already loaded, that the JSON writer reproduces the content, and that a saved file
 * reads back with its layer names. Other tests cover building a typed object through a registered
 * type resolver, and the LoadError given for a missing, cut-off, malformed or plain-text file. The
 * static constructor registers the JSON reader first, and every load and TemplateReader.Open below
 * depends on that.
 */
using System.IO;
using System.Linq;
using Ixtarex.Templates;
using Ixtarex.Templates.Serialization;
using Newtonsoft.Json.Bson;
using Newtonsoft.Json.Linq;
using Program.Tests.GameModel;
using Xunit;

namespace Program.Tests.Templates
{
	/// <summary>
	/// Template files read into TObject trees through the template manager, and written back.
	/// </summary>
	public class TemplateFileTests
	{
		static TemplateFileTests()
		{
			// Runs before the class is first used, so every Load, GetAsync and Open in these tests
			// reads through JsonTemplateReader.
			TemplateReader.RegisterDefaultReader(typeof(JsonTemplateReader));
		}

		/// <summary>
		/// Each call gets a fresh random path, so no test picks up a template the manager already
		/// holds for that path. The file name ends in .json, but its content is the binary BSON
		/// form.
		/// </summary>
		static string WriteBinaryJson(JObject content)
		{
			var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".json");
			// The using blocks close the writer and the stream before the path is returned, so the
			// file is complete when it is loaded.
			using (var stream = File.Create(path))
			using (var writer = new BsonDataWriter(stream))
				content.WriteTo(writer);
			return path;
		}

		[Fact]
		public void ReadsATemplateFileAndWritesItBack()
		{
			var path = WriteBinaryJson(JObject.Parse("{ 'Width': 3, 'Label': 'box', 'Size': { 'X': 1.5 }, 'Items': [ 'a', 'b' ], '@layer': { 'night': 1 } }"));

			var template = TemplateManager.Default.Load(path).Result;

			Assert.Equal(TObject.Error.None, template.LoadError);
			Assert.Equal(3, ((TValue)template.TryGet("Width")).Value);
			Assert.Equal("box", template.TryGet("Label").AsString);
			Assert.Equal(1.5, ((TValue)template.TryGet("Size").TryGet("X")).Value);
			Assert.IsType<TArray>(template.TryGet("Items"));
			// A second Load of the same path returns the very same object, so loaded templates are
			// kept per path.
			Assert.Same(template, TemplateManager.Default.Load(path).Result);

			var text = new MemoryStream();
			using (var writer = new JsonTemplateWriter(text, "box"))
				writer.WriteDefaultTemplate(template);
			var written = JObject.Parse(System.Text.Encoding.UTF8.GetString(text.ToArray()));
			Assert.True(JToken.DeepEquals(JObject.Parse("{ 'Width': 3, 'Label': 'box', 'Size': { 'X': 1.5 }, 'Items': [ 'a', 'b' ], '@layer': { 'night': 1 } }"), written));

			var saved = Path.ChangeExtension(path, ".saved.json");
			template.Save(saved);
			using (var reader = TemplateReader.Open(saved))
			{
				var again = reader.ReadDefaultTemplate();
				// The "@layer" key comes back as a node named "layer", and its entry "night" is
				// reported as a layer name.
				Assert.Equal(new[] { "Width", "Label", "Size", "Items", "layer" }, again.Select(node => node.NodeName));
				Assert.Equal(new[] { "night" }, reader.GetLayerNames());
			}
		}

		[Fact]
		public void MakesTheObjectATemplateNames()
		{
			// Maps the type name "Box" to the test type. GetAsync then builds a Box from the
			// file's 'type' field, applies Width and Size, and keeps the template as the object's
			// ParentTemplate.
			TemplateActivator.AddTypeResolver(new DictionaryTemplateTypeResolver(new System.Collections.Generic.Dictionary<string, System.Type> { { "Box", typeof(TemplateApplyTests.Box) } }));
			var path = WriteBinaryJson(JObject.Parse("{ 'type': 'Box', 'Width': 4, 'Size': { 'X': 2.5 } }"));

			var box = TemplateManager.GetAsync<TemplateApplyTests.Box>(path).Result;

			Assert.Equal(4, box.Width);
			Assert.Equal(2.5, box.Size.X);
			Assert.Equal(4, ((TValue)((ITemplatable)box).ParentTemplate.TryGet("Width")).Value);
		}

		[Fact]
		public void AMissingOrMalformedFileGivesAMarkedTemplate()
		{
			// A path that does not exist gives no exception, only a template marked FileNotFound.
			var missing = TemplateManager.Default.Load(Path.Combine(Path.GetTempPath(), "no-such-template.json")).Result;
			Assert.Equal(TObject.Error.FileNotFound, missing.LoadError);

			var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".json");
			File.WriteAllBytes(path, new byte[] { 5, 0, 0 });
			Assert.Equal(TObject.Error.Faulted, TemplateManager.Default.Load(path).Result.LoadError);
		}

		[Fact]
		public void ACutOffFileOrATextFileIsNoTemplate()
		{
			var whole = File.ReadAllBytes(WriteBinaryJson(JObject.Parse("{ 'Width': 3, 'Size': { 'X': 1.5 }, 'Items': [ 'a', 'b' ] }")));
			// The file is cut short by one byte and cut to half its length. Both give Faulted, so
			// a truncated document is refused rather than partly read.
			foreach (var length in new[] { whole.Length - 1, whole.Length / 2 })
			{
				var cut = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".json");
				File.WriteAllBytes(cut, whole.Take(length).ToArray());
				Assert.Equal(TObject.Error.Faulted, TemplateManager.Default.Load(cut).Result.LoadError);
			}

			var text = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".json");
			// Plain JSON text is refused as well, because the default reader reads only the binary
			// form.
			File.WriteAllText(text, "{ \"Width\": 3 }");
			Assert.Equal(TObject.Error.Faulted, TemplateManager.Default.Load(text).Result.LoadError);
		}

		[Fact]
		public void TheStartedProgramWritesATemplateThroughItsDefaultWriter()
		{
			var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".json");

			GameRun.InWorld(application =>
			{
				using (var writer = TemplateWriter.Open(path))
					writer.WriteDefaultTemplate(new TObject(new TValue("Width", 3)));
			});

			// Inside the started program, the default writer writes plain JSON text, which is why
			// File.ReadAllText can parse the output.
			Assert.True(JToken.DeepEquals(JObject.Parse("{ 'Width': 3 }"), JObject.Parse(File.ReadAllText(path))));
		}

		[Fact]
		public void ExcludedLayersAreLeftOut()
		{
			var path = WriteBinaryJson(JObject.Parse("{ '@layer': { 'day': 1, 'night': 2 } }"));
			// The list passed as the third argument names layers to leave out, so "night" is
			// dropped and only "day" is reported.
			using (var reader = new JsonTemplateReader(File.OpenRead(path), path, new System.Collections.Generic.List<string> { "night" }))
				Assert.Equal(new[] { "day" }, reader.GetLayerNames());
		}
	}
}
