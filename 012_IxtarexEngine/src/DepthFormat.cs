namespace Ixtarex.Engine
{
	/// <summary>
	/// The depth buffer format of a render target.
	/// </summary>
	public enum DepthFormat
	{
		None,
	}
}
