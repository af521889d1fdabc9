using Ixtarex.Templates;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A template asked for by name that could not be loaded.
	/// </summary>
	public class TemplateLoadFailedException : TemplateException
	{
		public TemplateLoadFailedException(string message) : base(message)
		{
		}
	}
}
