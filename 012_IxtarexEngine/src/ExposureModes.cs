namespace Ixtarex.Engine
{
	/// <summary>
	/// How the exposure post-process sets the exposure.
	/// </summary>
	public enum ExposureModes
	{
		Manual,
		AutomaticMiddleGray,
		AutomaticHistogram,
	}
}
