namespace Ixtarex.Engine
{
	/// <summary>
	/// How a bitmap's texture is sampled past its edges; crosses into native code as its int
	/// value.
	/// </summary>
	public enum BitmapDataWrapMode
	{
		DEFAULT,
	}
}
