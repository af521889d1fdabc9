using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime;
using System.Xml.Linq;
using System.Runtime.CompilerServices;
using global::Ixtarex.Templates;
using global::Ixtarex.Util;
using glitch.collada;
using glitch.ps3;

namespace Ixtarex.Engine
{
	public class ColladaTemplateReader : global::Ixtarex.Templates.TemplateReader
	{
		private readonly string fileName;

		private readonly List<string> excludeLayers;

		/// <summary>
		/// The layers that the file's nodes name.
		/// </summary>
		private readonly List<string> layerNames = new List<string>();

		/// <summary>
		/// Reads the file's scene (a zipped file, as ColladaWriter writes, holds it in its .dae
		/// entry): a game object named after the file, whose children are the scene's nodes, named
		/// and placed as they are; the nodes of an excluded layer are left out.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void LoadTemplate()
		{
			XDocument document;
			using (var stream = (FileOpenRead ?? File.OpenRead)(fileName))
			{
				bool zipped = stream.ReadByte() == 'P' && stream.ReadByte() == 'K';
				stream.Position = 0;
				if (zipped)
				{
					using (var archive = new ZipArchive(stream, ZipArchiveMode.Read))
					using (var entry = archive.Entries.First(e => e.Name.EndsWith(".dae", StringComparison.OrdinalIgnoreCase)).Open())
						document = XDocument.Load(entry);
				}
				else
					document = XDocument.Load(stream);
			}
			XNamespace ns = document.Root.Name.Namespace;
			template = GameObjectTemplate(Path.GetFileNameWithoutExtension(fileName), Vector3.Zero, document.Descendants(ns + "visual_scene").Elements(ns + "node"));
		}

		/// <summary>
		/// A game object of the name and place, with a child for each node kept.
		/// </summary>
		private TObject GameObjectTemplate(string name, Vector3 position, IEnumerable<XElement> nodes)
		{
			var children = new TArray("Children");
			foreach (var node in nodes)
			{
				string layer = (string)node.Attribute("layer");
				if (layer != null && !layerNames.Contains(layer))
					layerNames.Add(layer);
				if (layer != null && excludeLayers != null && excludeLayers.Contains(layer))
					continue;
				var translate = ((string)node.Element(node.Name.Namespace + "translate") ?? "0 0 0").Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Select(number => float.Parse(number, CultureInfo.InvariantCulture)).ToArray();
				children.SetNode(children.Count.ToString(), GameObjectTemplate((string)node.Attribute("name") ?? (string)node.Attribute("id"), new Vector3(translate[0], translate[1], translate[2]), node.Elements(node.Name)));
			}
			return new TObject(new TValue(TNode.TypeName, typeof(GameObject).FullName), new TValue("Name", name), new TValue("LocalPosition", position), children);
		}

		[Preserve]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ColladaTemplateReader(string fileName, List<string> excludeLayers)
		{
			this.fileName = fileName;
			this.excludeLayers = excludeLayers;
			LoadTemplate();
		}

		/// <summary>
		/// The template read from the file.
		/// </summary>
		private TObject template;

		public override TObject ReadDefaultTemplate()
		{
			return template;
		}

		public override IEnumerable<string> GetLayerNames()
		{
			return layerNames;
		}

		/// <summary>
		/// Any use raises a compiler warning directing callers to DefaultMaterial. The property is
		/// write-only.
		/// </summary>
		[Obsolete("Use DefaultMaterial instead.")]
		public static Func<ColladaMaterial, TObject> ReadMaterial
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
	}
}
