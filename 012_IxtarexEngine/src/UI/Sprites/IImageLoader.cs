namespace Ixtarex.Engine.UI.Sprites
{
	/// <summary>
	/// An object that loads an image from a file and tells its listeners the file's path first.
	/// </summary>
	public interface IImageLoader
	{
		event BeforeFileLoadDelegate BeforeFileLoad;
	}
}
