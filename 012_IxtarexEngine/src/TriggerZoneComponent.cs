using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Logs;
using Ixtarex.Aspects;
#if !IXTAREX_HEADLESS
using System.ComponentModel;
#endif

namespace Ixtarex.Engine
{
    using Collections;

    public class TriggerZoneEventArgs : EventArgs
	{
		GameObject gameObject;
		public TriggerZoneEventArgs(GameObject gameObject)
		{
			GameObject = gameObject;
		}

		public GameObject GameObject { get => gameObject; private set => gameObject = value; }
	}

	[Scriptable]
	public abstract class TriggerComponent : Component, IFastAccess
	{
		EventHandler<TriggerZoneEventArgs> entered;

		[Scriptable]
		public event EventHandler<TriggerZoneEventArgs> Entered
		{
			add => entered += value;
			remove => entered -= value;
		}

		EventHandler<TriggerZoneEventArgs> exited;

		[Scriptable]
		public event EventHandler<TriggerZoneEventArgs> Exited
		{
			add => exited += value;
			remove => exited -= value;
		}


		bool triggerOncePerTarget;

		public bool TriggerOncePerTarget { set => triggerOncePerTarget = value; }

		List<GameObject> targetsAlreadyTriggeredEntered = new List<GameObject>();
		List<GameObject> targetsAlreadyTriggeredExited = new List<GameObject>();

		/// <summary>
		/// A target that comes into the zone enters it, once until it leaves (or, with
		/// TriggerOncePerTarget, once for good); one that leaves it or stops being active exits it.
		/// An inactive target counts as outside.
		/// </summary>
		public override void OnUpdate()
		{
			var inside = GetTargets().Where(target => target.Active).ToList();
			foreach (GameObject target in inside)
			{
				if (!enteredTargets.Contains(target) && !targetsAlreadyTriggeredEntered.Contains(target))
				{
					entered?.Invoke(this, new TriggerZoneEventArgs(target));
					enteredTargets.Add(target);
					if (triggerOncePerTarget)
						targetsAlreadyTriggeredEntered.Add(target);
				}
			}

			foreach (var target in targetsAlreadyTriggeredExited)
				targetsAlreadyTriggeredEntered.Remove(target);


			var items = enteredTargets.ToList();
			foreach (var target in items)
			{
				if (!inside.Contains(target))
				{
					exited?.Invoke(this, new TriggerZoneEventArgs(target));
					enteredTargets.Remove(target);
				}
			}
		}

		protected abstract IEnumerable<GameObject> GetTargets();


		protected HashSet<GameObject> enteredTargets = new HashSet<GameObject>();

		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			switch(token)
			{
				case 1: TriggerOncePerTarget = (bool)value; break;
			}
		}
	}
}
