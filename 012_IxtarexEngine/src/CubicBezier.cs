namespace Ixtarex.Engine
{
	/// <summary>
	/// The cubic Bezier curve a cinematic track interpolates its keyframes along.
	/// </summary>
	public class CubicBezier
	{
	}
}
