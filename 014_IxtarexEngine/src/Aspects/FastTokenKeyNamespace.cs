namespace Ixtarex.Aspects
{
	/// <summary>
	/// The namespaces of keys; a key is made with the namespace as a byte.
	/// </summary>
	public enum FastTokenKeyNamespace : byte
	{
		Default,
		AspectPrototype,
	}
}
