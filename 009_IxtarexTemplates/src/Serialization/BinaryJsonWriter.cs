using System.IO;
using Newtonsoft.Json.Bson;

namespace Ixtarex.Templates.Serialization
{
	/// <summary>
	/// Writes a template as binary JSON (BSON).
	/// </summary>
	public class BinaryJsonWriter : BsonDataWriter
	{
		public BinaryJsonWriter(Stream stream) : base(stream)
		{
		}
	}
}
