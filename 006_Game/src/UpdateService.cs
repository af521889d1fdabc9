using System;
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// A system that runs, every frame after the world's update, the actions placed on its lists.
	/// </summary>
	public class UpdateService : ISystem
	{
		/// <summary>
		/// The lists of actions the service runs.
		/// </summary>
		public class Delegates
		{
			/// <summary>
			/// Run once a frame, late; an action may take itself off the list while it runs.
			/// </summary>
			public readonly List<Action> LateUpdate = new List<Action>();
		}

		public Delegates UpdateDelegates { get; } = new Delegates();

		void ISystem.OnCreate()
		{
		}

		void ISystem.OnUpdate(double dt)
		{
			foreach (Action action in this.UpdateDelegates.LateUpdate.ToArray())
				action();
		}

		void ISystem.OnDestroy()
		{
			this.UpdateDelegates.LateUpdate.Clear();
		}
	}
}
