namespace Ixtarex.Engine
{
	/// <summary>
	/// The vertex layout handed by value to the native mesh when a part is created. No caller
	/// names its fields.
	/// </summary>
	public struct GlitchVertexDescriptor
	{
	}
}
