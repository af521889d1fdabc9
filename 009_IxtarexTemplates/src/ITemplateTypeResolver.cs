using System;

namespace Ixtarex.Templates
{
	/// <summary>
	/// Turns a type name written in a template into a type, and back.
	/// </summary>
	public interface ITemplateTypeResolver
	{
		Type ResolveType(string typeName);

		string ResolveName(Type type);
	}
}
