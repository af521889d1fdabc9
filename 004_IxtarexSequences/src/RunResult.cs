namespace Ixtarex.Sequences
{
	public class RunResult
	{
		public bool Completed;

		public Connection NextConnection;

		public bool Terminated;

		public BehaviorTreeFlowResult FlowResult;

		/// <summary>
		/// Set by a block whose branch of the flow ends with it.
		/// </summary>
		public bool finished;

		/// <summary>
		/// The block is done and the flow goes on through the connection.
		/// </summary>
		public void ContinueThrough(Connection nextConnection)
		{
			Set(nextConnection);
		}

		/// <summary>
		/// The block is not done: it runs again at the next step.
		/// </summary>
		public void Wait()
		{
			setPending();
		}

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
			Set(nextConnection, flowResult, completed, terminated);
		}

		/// <summary>
		/// The parameter order differs from the constructor: flowResult comes second here.
		/// Positional arguments cannot be copied between the two calls.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Set(Connection nextConnection, BehaviorTreeFlowResult flowResult = BehaviorTreeFlowResult.Undefined, bool completed = true, bool terminated = false)
		{
			NextConnection = nextConnection;
			FlowResult = flowResult;
			Completed = completed;
			Terminated = terminated;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void setTerminate()
		{
			Terminated = true;
			Completed = true;
			NextConnection = null;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void setPending()
		{
			Completed = false;
			NextConnection = null;
		}
	}
}
