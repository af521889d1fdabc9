namespace Game.Transitions.Builder
{
	/// <summary>
	/// What RotationTransitioningBuilder is built as.
	/// </summary>
	public interface IRotationTransitioningBuilder
	{
	}
}
