namespace Ixtarex.Templates.Serialization
{
	/// <summary>
	/// The template file format: its shared root, under which layers are bound, and the extension
	/// of its files.
	/// </summary>
	public class IxtarexTemplateFormat
	{
		public static readonly IxtarexTemplateFormat instance = new IxtarexTemplateFormat();

		public TObject Root { get; } = new TObject();

		public string Extension { get; } = ".json";
	}
}
