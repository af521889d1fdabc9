namespace Ixtarex.Engine
{
	/// <summary>
	/// A post-process that turns the image from its source colour space into the display's gamma.
	/// </summary>
	public interface IGammaHandler
	{
	}
}
