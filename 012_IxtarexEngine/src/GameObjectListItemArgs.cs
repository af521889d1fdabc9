using System;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A game object added to or removed from a parent's children; Parent is that parent.
	/// </summary>
	public class GameObjectListItemArgs : EventArgs
	{
		public GameObjectListItemArgs(GameObject item, GameObject parent)
		{
			this.Item = item;
			this.Parent = parent;
		}

		public GameObject Item { get; private set; }

		public GameObject Parent { get; private set; }
	}
}
