namespace glitch.video
{
	/// <summary>
	/// The native renderer's enum, passed through to it as it is; no managed code names its values.
	/// </summary>
	public enum E_PIXEL_FORMAT
	{
	}
}
