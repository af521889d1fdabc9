namespace Ixtarex.Engine
{
	/// <summary>
	/// How many samples a pixel of an antialiased render target takes; the native side receives
	/// the number.
	/// </summary>
	public enum AntialiasingSetting
	{
		None = 0,
		Samples2 = 2,
		Samples4 = 4,
		Samples8 = 8
	}
}
