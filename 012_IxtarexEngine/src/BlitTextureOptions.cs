namespace Ixtarex.Engine
{
	/// <summary>
	/// Options of a texture blit.
	/// </summary>
	[System.Flags]
	public enum BlitTextureOptions
	{
		None = 0,
		FlipY = 1,
		SkipDrawings = 2,
		SkipSetRenderTarget = 4,
	}
}
