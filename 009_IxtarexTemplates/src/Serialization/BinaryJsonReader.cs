using System.IO;
using Newtonsoft.Json.Bson;

namespace Ixtarex.Templates.Serialization
{
	/// <summary>
	/// Reads a template written as binary JSON (BSON).
	/// </summary>
	public class BinaryJsonReader : BsonDataReader
	{
		public BinaryJsonReader(Stream stream) : base(stream)
		{
		}
	}
}
