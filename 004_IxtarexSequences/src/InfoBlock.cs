/*
 * Abstract Block subclass outside ScriptBlock; its protected constructor lets only subclasses
 * create it.
 */
namespace Ixtarex.Sequences
{
	public abstract class InfoBlock : Block
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected InfoBlock()
		{
		}
	}
}
