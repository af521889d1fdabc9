namespace Ixtarex.Engine
{
	/// <summary>
	/// Which axis a billboard keeps while it turns to the camera.
	/// </summary>
	public enum BillboardOrientation
	{
		None,
		HorizontalY,
		VerticalZ,
	}
}
