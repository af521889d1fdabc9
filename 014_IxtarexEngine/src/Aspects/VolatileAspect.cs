namespace Ixtarex.Aspects
{
	/// <summary>
	/// The aspect of a class whose members are set again each time it is shown, named in
	/// <c>[Aspect(typeof(VolatileAspect))]</c> for the fast-access generator.
	/// </summary>
	public sealed class VolatileAspect
	{
	}
}
