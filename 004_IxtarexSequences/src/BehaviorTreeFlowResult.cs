namespace Ixtarex.Sequences
{
	/// <summary>
	/// What a behaviour tree node reports when it has run.
	/// </summary>
	public enum BehaviorTreeFlowResult
	{
		Undefined,
		Success,
		Failure,
		Running,
	}
}
