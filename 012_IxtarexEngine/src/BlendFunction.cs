namespace Ixtarex.Engine
{
	/// <summary>
	/// The native renderer's BlendFunction setting, passed through to it as it is; the presets use Add and ReverseSubtract.
	/// </summary>
	public enum BlendFunction
	{
		Add,             // result = source + destination (the presets' default)
		ReverseSubtract  // result = destination - source
	}
}
