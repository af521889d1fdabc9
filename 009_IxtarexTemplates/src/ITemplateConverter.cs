using System;

namespace Ixtarex.Templates
{
	/// <summary>
	/// Writes a template node's value into an instance of the type it converts for.
	/// </summary>
	public interface ITemplateConverter
	{
		Type Type { get; }

		void SetNodeValue(object instance, TName name, object value, TemplateContext context);
	}
}
