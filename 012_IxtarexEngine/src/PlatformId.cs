/*
 * Target platforms with fixed numeric ids from 0 to 9.
 */
namespace Ixtarex.Engine
{
	public enum PlatformId
	{
		Win32 = 0,
		iOS = 1,
		tvOS = 2,
		macOS = 3,
		Android = 4,
		WindowsPhone8 = 5,
		Windows8 = 6,
		Linux = 7,
		Steam = 8,
		Nx = 9,
	}
}
