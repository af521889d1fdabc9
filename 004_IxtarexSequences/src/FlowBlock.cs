namespace Ixtarex.Sequences
{
	/// <summary>
	/// Action block carrying a free-text Description. It also overrides the parameterless Init.
	/// </summary>
	public abstract class FlowBlock : ActionBlock
	{
		private string description;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public FlowBlock()
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void Init()
		{
		}

		/// <summary>
		/// Entered through its input, the block runs the blocks linked to its output, one after
		/// another, and the fiber hands it each one's result through that output: the block's result
		/// is what resultOf makes of it, or, where that is Undefined, it goes on with the next one.
		/// </summary>
		protected void RunChildren(Connection input, RunResult result, System.Func<BehaviorTreeFlowResult, BehaviorTreeFlowResult> resultOf)
		{
			if (input == Inputs)
				result.Set(ConnectionsList.Find(connection => connection.Type == ConnectionType.EventOut), BehaviorTreeFlowResult.Running, false);
			else if (resultOf(result.FlowResult) != BehaviorTreeFlowResult.Undefined)
				result.Set(null, resultOf(result.FlowResult));
		}

		[BlockProperty]
		public string Description
		{
			get
			{
				return description;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				description = value;
			}
		}
	}
}
