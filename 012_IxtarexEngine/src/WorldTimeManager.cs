using System;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A world's delayed calls, on the world's clock: each frame Dispatch advances the clock by
	/// Time.DeltaTime and runs the calls that are due; TimerCleanup drops the calls that ran and
	/// those of game objects destroyed meanwhile.
	/// </summary>
	public class WorldTimeManager
	{
		private class Entry
		{
			public double DueTime;
			public Action Action;
			public GameObject Owner;
			public bool Done;
		}

		private readonly List<Entry> entries = new List<Entry>();
		private readonly HashSet<GameObject> owners = new HashSet<GameObject>();
		private double now;

		/// <summary>
		/// The world's clock, in seconds.
		/// </summary>
		public double Now { get { return this.now; } }

		/// <summary>
		/// Calls the action once the delay has passed on the world's clock; a call owned by a game
		/// object is dropped when the object is destroyed first.
		/// </summary>
		public void Add(Time delay, Action action, GameObject owner = null)
		{
			this.entries.Add(new Entry { DueTime = this.now + delay.Seconds, Action = action, Owner = owner });
			if (owner != null)
				this.AddTimerTexts(owner);
		}

		/// <summary>
		/// Keeps the game object among the owners whose calls are dropped once it is destroyed.
		/// </summary>
		public void AddTimerTexts(GameObject gameObject)
		{
			if (gameObject != null)
				this.owners.Add(gameObject);
		}

		public void Dispatch()
		{
			this.now += Time.DeltaTime.Seconds;
			foreach (var entry in this.entries.ToArray())
			{
				if (entry.Done || entry.DueTime > this.now || (entry.Owner != null && entry.Owner.Destroyed))
					continue;
				entry.Done = true;
				entry.Action();
			}
		}

		public void TimerCleanup()
		{
			this.entries.RemoveAll(entry => entry.Done || (entry.Owner != null && entry.Owner.Destroyed));
			this.owners.RemoveWhere(owner => owner.Destroyed);
		}
	}
}
