using System;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A component at an index of a component list, as the list adds or removes it.
	/// </summary>
	public class IndexedComponentListItemArgs : EventArgs
	{
		public IndexedComponentListItemArgs(Component item, int index)
		{
			this.Item = item;
			this.Index = index;
		}

		public Component Item { get; private set; }

		public int Index { get; private set; }
	}
}
