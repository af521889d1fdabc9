namespace Ixtarex.Templates.Serialization
{
	/// <summary>
	/// Type names that mark a node as a layer declaration rather than a base template.
	/// </summary>
	public static class TemplateVersions
	{
		public static readonly TName Override = new TName("override", TNameType.Property);

		public static readonly TName Include = new TName("include", TNameType.Property);
	}
}
