using System;

namespace Ixtarex.Templates
{
	/// <summary>
	/// Receives the errors met while templates are read, resolved and applied.
	/// </summary>
	public interface ITemplateErrorHandler
	{
		void OnNodeTypeNotFound(TNode node);

		void OnPropertyNotFound(Object instance, TName name);

		void OnReferenceNotFound(string referencePath);

		void OnReferenceIgnored(Object instance, TName name, string path, string referee);

		void OnTemplateException(TObject tobject, string fileName, Exception e);
	}
}
