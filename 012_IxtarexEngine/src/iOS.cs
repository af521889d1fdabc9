namespace Ixtarex.Engine
{
	/// <summary>
	/// Which iOS device the program runs on; NONE off iOS.
	/// </summary>
	public enum iOS
	{
		NONE,
		IPHONE,
		IPAD,
	}
}
