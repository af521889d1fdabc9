namespace Ixtarex.Engine
{
	/// <summary>
	/// Which buffers of a render target a clear empties.
	/// </summary>
	[System.Flags]
	public enum ClearBufferBit
	{
		None = 0,
		Color = 1,
		All = ~0,
	}
}
