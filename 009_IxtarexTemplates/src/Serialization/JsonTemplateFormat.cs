namespace Ixtarex.Templates.Serialization
{
	/// <summary>
	/// How a template file is written: indented JSON text, plain JSON text, or binary JSON (BSON).
	/// </summary>
	public enum JsonTemplateFormat
	{
		Verbose,
		Compact,
		BinaryJson,
	}
}
