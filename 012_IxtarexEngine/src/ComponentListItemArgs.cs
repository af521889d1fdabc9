using System;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A component added to or removed from a game object's component list; GameObject is the
	/// object that holds (or held) it.
	/// </summary>
	public class ComponentListItemArgs : EventArgs
	{
		public ComponentListItemArgs(Component component, GameObject gameObject)
		{
			this.Component = component;
			this.GameObject = gameObject;
		}

		public Component Component { get; private set; }

		public Component Item { get { return this.Component; } }

		public GameObject GameObject { get; private set; }
	}
}
