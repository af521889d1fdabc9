namespace Ixtarex.Engine
{
	/// <summary>
	/// A component whose light the exposure post-process compensates.
	/// </summary>
	public interface IExposureCompensated
	{
	}
}
