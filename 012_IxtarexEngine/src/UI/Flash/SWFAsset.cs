namespace Ixtarex.Engine.UI.Flash
{
	/// <summary>
	/// A loaded SWF file as the asset movie clip definitions come from; a sprite made from one
	/// hands its definition back to the file when it is disposed.
	/// </summary>
	public class SWFAsset
	{
		public SWFFile SWF { get; }

		public SWFAsset(SWFFile swf)
		{
			SWF = swf;
		}
	}
}
