/*
 * An ISelector of T with an int index field and a private StepCurrentElementIndex taking a limit.
 */
namespace Game.Utils.Selectors
{
	public class SequentialSelector<T> : ISelector<T>
	{
		private int currentElementIndex;

		private void StepCurrentElementIndex(int stepLimit) { }
	}
}
