using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Scripts
{
	/// <summary>
	/// Holds the start, idle and end clip settings and their keys, plays start and end clips on
	/// demand, and keeps one AnimationActivator reference.
	/// </summary>
	public class AnimationActivatorScheduler : Component {

		[Setter] public string StartClipName { set {} } // Name of the clip to be played when level is shown

		[Setter] public string IdleClipName { set {} } // Clip name to play when idle is activated
		[Setter] public string EndClipName { set {} }
		[Setter] public Time IdleDuration { set {} } // Duration to play the idle clip in seconds
		[Setter] public bool IdleLoop { set {} } // Loop idle clip

		[Setter] public string StartClipKey { set {} } // The key string used to denote the clip for the animation intro
		[Setter] public string EndClipKey { set {} } // The key string used to denote the clip for the idle state

		private AnimationActivator animationActivator;

		private void InitAnimationActivator() {}
		protected override void OnCreate() { }
		public override void OnPostStart() { }
		public override void OnDeactivate() {}
		protected override void OnDestroy() { }
		public void PlayStartClip() {}
		public void PlayEndClip() {}
		private void SchedulePlayEndClip() {}
	}
}
