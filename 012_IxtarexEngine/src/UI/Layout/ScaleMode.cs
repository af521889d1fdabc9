namespace Ixtarex.Engine.UI.Layout
{
	/// <summary>
	/// How an object is scaled to reference bounds: stretched to them exactly, scaled keeping its
	/// aspect until it covers them (cropped), or until it fits inside them.
	/// </summary>
	public enum ScaleMode
	{
		ExactFit,
		CropToAspect,
		FitToAspect,
	}
}
