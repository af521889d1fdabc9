namespace Ixtarex.Sequences
{
	public class RunResult
	{
		public bool Completed;

		public Connection NextConnection;

		public bool Terminated;

		public BehaviorTreeFlowResult FlowResult;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public RunResult()
		{
		}

		/// <summary>
		/// With the defaults, this call means a completed, unterminated step that moves on to
		/// nextConnection with an Undefined flow result.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public RunResult(Connection nextConnection, bool completed = true, bool terminated = false, BehaviorTreeFlowResult flowResult = BehaviorTreeFlowResult.Undefined)
		{
		}

		/// <summary>
		/// The parameter order differs from the constructor: flowResult comes second here.
		/// Positional arguments cannot be copied between the two calls.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Set(Connection nextConnection, BehaviorTreeFlowResult flowResult = BehaviorTreeFlowResult.Undefined, bool completed = true, bool terminated = false)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void setTerminate()
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void setPending()
		{
		}
	}
}
