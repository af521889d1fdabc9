using System.IO;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A game object tree saved as a template document: the template the root was made from,
	/// written under the document's file name.
	/// </summary>
	public class TObjectDocument
	{
		private readonly string fileName;
		private readonly GameObject root;

		public TObjectDocument(string fileName, GameObject root)
		{
			this.fileName = fileName;
			this.root = root;
		}

		public void Write(TemplateSerializer serializer)
		{
			if (this.root?.Template == null)
				throw new InvalidDataException(this.fileName + ": the root object has no template to write");
			this.root.Template.Save(serializer.Stream, this.fileName);
		}
	}
}
