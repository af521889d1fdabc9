namespace Ixtarex.Engine
{
	/// <summary>
	/// The native renderer's CompareFunction setting, passed through to it as it is; no managed code names its values.
	/// </summary>
	public enum CompareFunction
	{
	}
}
