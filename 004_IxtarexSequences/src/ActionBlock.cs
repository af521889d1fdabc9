namespace Ixtarex.Sequences
{
	public abstract class ActionBlock : ScriptBlock
	{
		/// <summary>
		/// The flow property the block is started through, when a state wires it.
		/// </summary>
		public SequenceProperty Input { get; set; }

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
