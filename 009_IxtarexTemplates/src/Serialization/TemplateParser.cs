using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ixtarex.Templates.Serialization
{
	/// <summary>
	/// Loads the templates that a template names as its base.
	/// </summary>
	public static class TemplateParser
	{
		/// <summary>
		/// Loads the named template through the template manager; the result pairs the node it is
		/// the base of (or the template itself) with the template.
		/// </summary>
		public static Task<KeyValuePair<TNode, TObject>> Parse(IxtarexTemplateFormat format, string name, TNode node)
		{
			var path = System.IO.Path.HasExtension(name) ? name : name + format.Extension;
			return TemplateManager.Default.Load(path).ContinueWith(task => new KeyValuePair<TNode, TObject>(node ?? task.Result, task.Result));
		}
	}
}
