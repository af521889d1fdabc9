namespace Ixtarex.Engine
{
	/// <summary>
	/// The axis along which a blur pass samples.
	/// </summary>
	public enum BlurAxis
	{
		Horizontal,
		Vertical,
	}
}
