namespace Ixtarex.Engine
{
	/// <summary>
	/// The colour format of a render target.
	/// </summary>
	public enum TargetFormat
	{
		R8G8B8A8U,
		RGBA16F,
		R11FG11FB10F,
	}
}
