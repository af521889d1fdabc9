/*
 * Stencil buffer operations with explicit values from Keep at 0 to Invert at 7.
 */
namespace Ixtarex.Engine
{
	public enum StencilOperation
	{
		Keep = 0,
		Zero = 1,
		Replace = 2,
		Increment = 3,
		IncrementWrap = 4,
		Decrement = 5,
		DecrementWrap = 6,
		Invert = 7
	}
}
