/*
 * Serializes a template node tree through Newtonsoft.Json, as indented text, unindented text or
 * BSON. The constructor picks the writer from the format. WriteDefaultTemplate optionally adds
 * declared layers to a copy of the template, then hands the tree to the recursive WriteNode and
 * flushes. A node that resolves to a different non-value node is written as that node's path
 * string, not expanded. Dispose closes the writer.
 */
using System.IO;
using Ixtarex.Templates.Serialization;

namespace Ixtarex.Templates
{
	public partial class JsonTemplateWriter : TemplateWriter
	{
		/// <summary>
		/// True only for Compact; selects Formatting.None for text output.
		/// </summary>
		bool collapse;
		Newtonsoft.Json.Linq.JObject root;
		Newtonsoft.Json.JsonWriter writer;
		Newtonsoft.Json.Bson.BsonDataWriter binaryWriter;
		string targetName;
		string sourceName;
		
		/// <summary>
		/// Verbose gives indented JSON text.
		/// </summary>
		public JsonTemplateWriter(Stream stream, string targetName) : this(stream, targetName, JsonTemplateFormat.Verbose)
		{
		}

		public JsonTemplateWriter(Stream stream, string targetName, JsonTemplateFormat format)
		{
			this.targetName = targetName;
			this.collapse = format == JsonTemplateFormat.Compact;
			// For BSON the same writer is kept in both fields; every write goes through writer.
			if (format == JsonTemplateFormat.BinaryJson)
				this.writer = this.binaryWriter = new Newtonsoft.Json.Bson.BsonDataWriter(stream);
			else
				this.writer = new Newtonsoft.Json.JsonTextWriter(new StreamWriter(stream)) { Formatting = collapse ? Newtonsoft.Json.Formatting.None : Newtonsoft.Json.Formatting.Indented };
		}

		/// <summary>
		/// Writes the template in the format the reader parses, the declared layers (those the
		/// template doesn't list yet) under its "@layer" tag.
		/// </summary>
		public override void WriteDefaultTemplate(TObject template, System.Collections.Generic.IEnumerable<string> declaredLayers = null)
		{
			this.sourceName = template.SourceName;
			var toWrite = template;
			if (declaredLayers != null)
			{
				// The copy keeps the caller's template unchanged by the added layer entries.
				toWrite = (TObject)template.Copy();
				var layers = toWrite.TryGet(TNode.LayerName) as TObject;
				if (layers == null)
					toWrite.Add(layers = new TObject(TNode.LayerName));
				foreach (var layer in declaredLayers)
					if (layers.TryGet(layer) == null)
						layers.Add(new TValue(layer, layer));
			}
			WriteNode(this.writer, toWrite);
			// Flushes buffered output to the stream; the writer stays open until Dispose.
			this.writer.Flush();
		}

		/// <summary>
		/// Writes a node as JSON: an object's children under their names ("@tag", "[n]",
		/// "name:Type"), an array's in order, a value as itself.
		/// </summary>
		public static void WriteNode(Newtonsoft.Json.JsonWriter writer, TNode node)
		{
			var resolved = node.Resolve();
			// A reference to another object or array is written as the target's Path string, so
			// the target's content is not repeated here.
			if (resolved != node && !(resolved is TValue))
			{
				writer.WriteValue(resolved.Path);
				return;
			}
			if (resolved is TValue)
			{
				var value = ((TValue)resolved).Value;
				// Enums go out as their numeric value; an enum member whose value is 2 is written
				// as 2.
				writer.WriteValue(value is System.Enum ? System.Convert.ToInt32(value) : value);
			}
			else if (node is TArray)
			{
				writer.WriteStartArray();
				foreach (var child in node)
					WriteNode(writer, child);
				writer.WriteEndArray();
			}
			else
			{
				writer.WriteStartObject();
				foreach (var child in node)
				{
					writer.WritePropertyName(child.Name.ToString() + child.ExtendedType);
					WriteNode(writer, child);
				}
				writer.WriteEndObject();
			}
		}

		public override void Dispose()
		{
			this.writer?.Close();
		}
	}
}
