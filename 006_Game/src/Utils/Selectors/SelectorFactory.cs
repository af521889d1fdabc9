/*
 * Holds the SelectorType enum, which names three kinds: Sequential, Random and ExcludingRandom.
 */
using System;

namespace Game.Utils.Selectors
{
	public class SelectorFactory
	{
		public enum SelectorType
		{
			Sequential,
			Random,
			ExcludingRandom
		}
	}
}
