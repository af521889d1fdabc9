using System;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
	/// <summary>
	/// An object could not be made because its template (or one it needs) is not loaded.
	/// </summary>
	public class MissingTemplateException : Exception
	{
		public MissingTemplateException(TObject template)
			: base("Missing template " + template?.SourceName)
		{
			this.TObject = template;
		}

		public TObject TObject { get; }
	}
}
