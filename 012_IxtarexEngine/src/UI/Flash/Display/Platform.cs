namespace Ixtarex.Engine.UI.Flash.Display
{
	/// <summary>
	/// The devices the display list tells apart (DisplayObject.PlatformEquals).
	/// </summary>
	public enum Platform
	{
		OTHER,
		IPHONE,
		IPAD,
		ANDROID,
	}
}
