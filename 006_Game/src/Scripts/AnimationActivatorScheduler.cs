using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Scripts
{
	/// <summary>
	/// Holds the start, idle and end clip settings and their keys, plays start and end clips on
	/// demand, and keeps one AnimationActivator reference.
	/// </summary>
	public class AnimationActivatorScheduler : Component {

		private string startClipName;
		private string idleClipName;
		private string endClipName;
		private Time idleDuration;
		private bool idleLoop;
		private string startClipKey;
		private string endClipKey;

		[Setter] public string StartClipName { set { startClipName = value; } } // Name of the clip to be played when level is shown

		[Setter] public string IdleClipName { set { idleClipName = value; } } // Clip name to play when idle is activated
		[Setter] public string EndClipName { set { endClipName = value; } }
		[Setter] public Time IdleDuration { set { idleDuration = value; } } // Duration to play the idle clip in seconds
		[Setter] public bool IdleLoop { set { idleLoop = value; } } // Loop idle clip

		[Setter] public string StartClipKey { set { startClipKey = value; } } // The key string used to denote the clip for the animation intro
		[Setter] public string EndClipKey { set { endClipKey = value; } } // The key string used to denote the clip for the idle state

		private AnimationActivator animationActivator;

		// the delay before the end clip, while it is scheduled
		private DelayedAction endClipDelay;

		/// <summary>
		/// The object's animation activator (added when it has none) plays the start and end clips
		/// under their keys, and the idle clip between and after them.
		/// </summary>
		private void InitAnimationActivator() {
			animationActivator = GameObject.GetComponent<AnimationActivator>() ?? GameObject.AddComponent<AnimationActivator>();
			var activationTable = new System.Collections.Generic.Dictionary<string, string>();
			if (startClipKey != null)
				activationTable[startClipKey] = startClipName;
			if (endClipKey != null)
				activationTable[endClipKey] = endClipName;
			animationActivator.ActivationTable = activationTable;
			animationActivator.IdleClipName = idleClipName;
			animationActivator.IdleLoop = idleLoop;
			animationActivator.PlayIdleClipOnClipEnd = true;
		}

		protected override void OnCreate() {
			InitAnimationActivator();
		}

		/// <summary>
		/// Once everything has started (the level is shown), the start clip plays.
		/// </summary>
		public override void OnPostStart() {
			InitAnimationActivator();
			PlayStartClip();
		}

		public override void OnDeactivate() {
			endClipDelay?.Destroy();
			endClipDelay = null;
		}

		protected override void OnDestroy() {
			OnDeactivate();
		}

		/// <summary>
		/// Plays the start clip, then the idle clip for the idle duration, then the end clip.
		/// </summary>
		public void PlayStartClip() {
			if (startClipKey != null)
				animationActivator.TriggerEvent(startClipKey);
			SchedulePlayEndClip();
		}

		public void PlayEndClip() {
			endClipDelay = null;
			if (endClipKey != null)
				animationActivator.TriggerEvent(endClipKey);
		}

		private void SchedulePlayEndClip() {
			endClipDelay = GameObject.GetComponent<DelayedAction>() ?? GameObject.AddComponent<DelayedAction>();
			endClipDelay.Init(idleDuration, PlayEndClip);
		}
	}
}
