namespace Ixtarex.Engine
{
	/// <summary>
	/// Which faces the native renderer culls.
	/// </summary>
	public enum CullMode
	{
		CullClockwise,
	}
}
