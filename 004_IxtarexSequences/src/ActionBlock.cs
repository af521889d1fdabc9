namespace Ixtarex.Sequences
{
	public abstract class ActionBlock : ScriptBlock
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ActionBlock()
		{
		}

		/// <summary>
		/// Gets the connection the block was entered through and reports the outcome by filling the
		/// caller's RunResult.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public virtual void Run(Connection input, IScriptContext context, RunResult result)
		{
		}
	}
}
