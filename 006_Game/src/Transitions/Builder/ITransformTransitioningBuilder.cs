namespace Game.Transitions.Builder
{
	/// <summary>
	/// What TransformTransitioningBuilder is built as.
	/// </summary>
	public interface ITransformTransitioningBuilder
	{
	}
}
