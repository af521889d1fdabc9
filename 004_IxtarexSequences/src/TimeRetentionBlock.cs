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
		}

		// implementation of Block contract
		public Connection InConnection { get; private set; }
		public Connection OutConnection { get; private set; }

		/// <summary>
		/// Finishes on the first call without touching input or context.
		/// </summary>
		public override void Run(Connection input, IScriptContext context, RunResult result)
		{
			result.finished = true;
		}

	}

}
