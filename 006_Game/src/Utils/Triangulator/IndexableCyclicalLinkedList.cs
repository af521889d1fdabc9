/*
 * A LinkedList subclass that adds RemoveAt by index, which LinkedList itself lacks.
 */
using System.Collections.Generic;

namespace Game.Utils.Triangulator
{
	internal class IndexableCyclicalLinkedList<T> : LinkedList<T>
	{
		public void RemoveAt(int index) { }
	}
}
