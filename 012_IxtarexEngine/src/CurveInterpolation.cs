namespace Ixtarex.Engine
{
	/// <summary>
	/// How a curve runs from a key to the next one.
	/// </summary>
	public enum CurveInterpolation
	{
		Linear,
		Cubic,
	}
}
