namespace Ixtarex.Templates
{
	/// <summary>
	/// A node value that points at another node by its path, and the object it resolved to.
	/// </summary>
	public class ReferenceValue
	{
		public ReferenceValue(string referencedPath, object reference = null)
		{
			this.ReferencedPath = referencedPath;
			this.Reference = reference;
		}

		public string ReferencedPath { get; set; }

		public object Reference { get; set; }

		/// <summary>
		/// True when the path ends in an array index, such as "a.b[2]".
		/// </summary>
		public bool NodeIsArray => ReferencedPath != null && ReferencedPath.EndsWith("]");
	}
}
