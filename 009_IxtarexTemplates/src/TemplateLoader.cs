namespace Ixtarex.Templates
{
	/// <summary>
	/// Loads templates by the type name they are filed under.
	/// </summary>
	public static class TemplateLoader
	{
		/// <summary>
		/// The template of the named type, as the template manager loads it from its file.
		/// </summary>
		public static TObject LoadFromNamespace(string typeName, TObject parentTemplate)
		{
			var path = typeName.Replace('.', System.IO.Path.DirectorySeparatorChar);
			return TemplateManager.Default.Load(System.IO.Path.HasExtension(path) ? path : path + ".json").Result;
		}
	}
}
