namespace glitch.core
{
	/// <summary>
	/// An object of the native renderer held by reference, which a kernel parameter can take as
	/// its value.
	/// </summary>
	public interface IReference
	{
	}
}
