namespace Ixtarex.Engine
{
	/// <summary>
	/// What a curve gives for an argument before its first key or after its last one.
	/// </summary>
	public enum CurveWrapMode
	{
		Clamp,
	}
}
