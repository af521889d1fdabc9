using System;

namespace UserInterface.Screens
{
	/// <summary>
	/// Names the child of the screen's Flash clip (a path such as "text_mc/text_title") that a field stands for.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited = true)]
	public class FlashAssetAttribute : Attribute
	{
		public string Path { get; }

		public FlashAssetAttribute(string path)
		{
			Path = path;
		}
	}
}
