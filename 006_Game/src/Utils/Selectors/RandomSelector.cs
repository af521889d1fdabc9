/*
 * An ISelector of T that declares no members of its own.
 */
namespace Game.Utils.Selectors
{
	public class RandomSelector<T> : ISelector<T> { }
}
