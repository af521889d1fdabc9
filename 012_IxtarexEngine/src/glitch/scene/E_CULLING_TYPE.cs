namespace glitch.scene
{
	/// <summary>
	/// The native renderer's enum, passed through to it as it is; no managed code names its values.
	/// </summary>
	public enum E_CULLING_TYPE
	{
	}
}
