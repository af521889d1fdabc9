/*
 * An ISelector of T holding a private list, selectedElements, from construction.
 */
using System.Collections.Generic;

namespace Game.Utils.Selectors
{
	public class ExcludingRandomSelector<T> : ISelector<T>
	{
		private readonly List<T> selectedElements = new List<T>();
	}
}
