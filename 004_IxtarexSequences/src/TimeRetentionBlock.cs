#define NOT_PLAYING

namespace Ixtarex.Sequences
{
	[SequenceBlock("TimeRetention", "Behaviour Tree/Decorator")]
	public class TimeRetentionBlock : FlowBlock
	{
		Connection inConnection;
		Connection outConnection;

		/// <summary>
		/// Durations in seconds, one for each result state.
		/// </summary>
		float retentionOnSuccess_sec;
		float retentionOnFailure_sec;
		float retentionOnRunning_sec;

		float lastExecution;
		BehaviorTreeFlowResult lastResultState;

		// constructors
		public TimeRetentionBlock()
		{
			InConnection = AddConnection("In", ConnectionType.EventIn);
			OutConnection = AddConnection("Out", ConnectionType.EventOut);
		}

		/// <summary>
		/// These properties are write-only, so the editor can set them but nothing reads them back
		/// through the block.
		/// </summary>
		[BlockProperty]
		public float RetentionOnSuccess_sec { set { retentionOnSuccess_sec = value; } }
		[BlockProperty]
		public float RetentionOnFailure_sec { set { retentionOnFailure_sec = value; } }
		[BlockProperty]
		public float RetentionOnRunning_sec { set { retentionOnRunning_sec = value; } }

		public override void Init(IScriptContext context)
		{
			lastResultState = BehaviorTreeFlowResult.Undefined;
		}

		// implementation of Block contract
		public Connection InConnection { get; private set; }
		public Connection OutConnection { get; private set; }

		/// <summary>
		/// Runs the block linked to its output and gives its result; for the retention time of that
		/// result (on the host's clock), it gives it again without running the block.
		/// </summary>
		public override void Run(Connection input, IScriptContext context, RunResult result)
		{
			var now = BaseHost.Of(context)?.Time ?? 0;
			var retention = lastResultState == BehaviorTreeFlowResult.Success ? retentionOnSuccess_sec : lastResultState == BehaviorTreeFlowResult.Failure ? retentionOnFailure_sec : retentionOnRunning_sec;
			if (input == InConnection && lastResultState != BehaviorTreeFlowResult.Undefined && now - lastExecution < retention)
				result.Set(null, lastResultState);
			else
				RunChildren(input, result, child =>
				{
					lastExecution = now;
					return lastResultState = child;
				});
		}

	}

}
