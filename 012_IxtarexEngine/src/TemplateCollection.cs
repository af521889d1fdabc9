using Ixtarex.Templates;

namespace Ixtarex.Engine
{
	/// <summary>
	/// The templates of files by name, each loaded once through the default template manager. A
	/// template whose file is missing or can't be read is refused with
	/// <see cref="TemplateLoadFailedException"/>.
	/// </summary>
	public class TemplateCollection
	{
		public static TemplateCollection Instance { get; } = new TemplateCollection();

		public TObject GetTemplate(string name)
		{
			var template = TemplateManager.Default.Load(name).Result;
			if (template.LoadError != TObject.Error.None)
				throw new TemplateLoadFailedException("Template '" + name + "' could not be loaded: " + template.LoadError + ".");
			return template;
		}
	}
}
