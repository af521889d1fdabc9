using System;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A game object at an index of a child list, as the list adds or removes it.
	/// </summary>
	public class IndexedGameObjectListItemArgs : EventArgs
	{
		public IndexedGameObjectListItemArgs(GameObject item, int index)
		{
			this.Item = item;
			this.Index = index;
		}

		public GameObject Item { get; private set; }

		public int Index { get; private set; }
	}
}
