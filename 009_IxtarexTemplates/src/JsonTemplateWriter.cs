using System.IO;
using Ixtarex.Templates.Serialization;

namespace Ixtarex.Templates
{
	public partial class JsonTemplateWriter : TemplateWriter
	{
		bool collapse;
		Newtonsoft.Json.Linq.JObject root;
		Newtonsoft.Json.JsonWriter writer;
		BinaryJsonWriter binaryWriter;
		string targetName;
		string sourceName;
		
		/// <summary>
		/// The two-argument form always writes in Verbose format.
		/// </summary>
		public JsonTemplateWriter(Stream stream, string targetName) : this(stream, targetName, JsonTemplateFormat.Verbose)
		{
		}
	}
}
