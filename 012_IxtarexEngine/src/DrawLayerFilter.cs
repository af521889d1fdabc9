namespace Ixtarex.Engine
{
	/// <summary>
	/// Which draw layers a pass renders.
	/// </summary>
	[System.Flags]
	public enum DrawLayerFilter
	{
		All = ~0,
	}
}
