namespace Ixtarex.Engine.UI.Sprites
{
	/// <summary>
	/// Told the path of an image file before the file is loaded.
	/// </summary>
	public delegate void BeforeFileLoadDelegate(string path);
}
