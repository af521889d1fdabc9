namespace Ixtarex.Templates
{
	/// <summary>
	/// Keys of the template context's parameters, and reserved node names.
	/// </summary>
	public static class Constants
	{
		public const string ContextNodeKey = "node";
		public const string ContextCollectionNameKey = "collectionName";
		public const string ContextAllowTemplateKey = "allowTemplate";
		public const string ContextApplyOptionsKey = "applyOptions";
		public const string ContextPreseverReferenceModeKey = "referenceMode";
		public const string ContextPreservedReferenceRoot = "referenceRoot";

		/// <summary>
		/// The name of a list child that appends an element.
		/// </summary>
		public const string TemplateAddNode = "ADD_NODE";
	}
}
