/*
 * Base for blocks initialized with a script context. Its Init(IScriptContext) is a virtual method
 * separate from Block's, and Block.Init(IScriptContext) forwards to it.
 */
namespace Ixtarex.Sequences
{
	public abstract class ScriptBlock : Block
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual void Init(IScriptContext context)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected ScriptBlock()
		{
		}
	}
}
