namespace Ixtarex.Templates
{
	/// <summary>
	/// Where a template being read stands: the path of its parent node and the file it comes from.
	/// </summary>
	public struct TemplateParentInfo
	{
		public TemplateParentInfo(string parentPath, string sourceName)
		{
			this.ParentPath = parentPath;
			this.SourceName = sourceName;
		}

		public string ParentPath { get; private set; }

		public string SourceName { get; private set; }
	}
}
