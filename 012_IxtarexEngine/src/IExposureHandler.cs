namespace Ixtarex.Engine
{
	/// <summary>
	/// A post-process that applies the scene's exposure.
	/// </summary>
	public interface IExposureHandler
	{
	}
}
