/*
 * Render threading choices: none, synchronous or full.
 */
namespace Ixtarex.Engine
{
	public enum RenderThreadMode
	{
		None,
		Synchronous,
		Full
	}
}
