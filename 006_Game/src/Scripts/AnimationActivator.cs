using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Scripts {
/// <summary>
/// Implements ITileCollectingAnimationActivator, so AnimationActivatorGroup can be used in its
/// place.
/// </summary>
public class AnimationActivator : Component, ITileCollectingAnimationActivator {
	[Setter] public GameObject MeshObject { set{} } // Target for embedded animator component

	[Setter] public string IdleClipName { set{} } // Clip name to play when idle is activated
	[Setter] public bool IdleLoop { set{} } // Loop idle clip
	[Setter] public Dictionary<String, String> ActivationTable { set{} } // SCRIPT parameter

	[Setter] public Action OnPlayIdleClip { set{} } // SCRIPT parameter
	[Setter] public Action OnTriggerEvent { set{} } // SCRIPT parameter
	/// <summary>
	/// Unlike the Action setters, this is an event: other components subscribe with += and only
	/// this class can raise it.
	/// </summary>
	public event Action OnClipEnd;
	[Setter] public bool PlayIdleClipOnStart { set{} } // Exposed for AnimationSequence component

	[Setter] public bool PlayIdleClipOnClipEnd { set{} } // Exposed for AnimationSequence component
	public EmbeddedAnimatorComponent Animator { get; } // Exposed for AimationSequence. At OnCreate Animator is valid, but Animator.Target is null unless SearchForAnimatorInAllComponents == true

	[Setter] public bool SearchForAnimatorInAllComponents { set{} } // Exposed for AminationInitializer. Used in SVA where we cannot know where the EmbeddedAnimatorComponent is, because it differs from first to 3rd CSets

	public override void OnStart() { }

	public void TriggerEvent(string eventName, float time = 0f) {}

	public void Pause() {}

	public void Resume() {}
	public void SetTime(float time) { }

	public void PlayIdleClip() {}

	private void SetClipName(string clipName, bool loop) {}

	private void OnAnimatorEvent(object sender, AnimatorEventArgs e) { }

	private void OnAnimatorEventClipEnd() { }

}
public class AnimationActivatorGroup : Component, ITileCollectingAnimationActivator {

	[Setter] public List<AnimationActivator> AnimationActivators { get; set; }

	public void TriggerEvent(string eventName, float time = 0f) {
		// Forwards the same event name and time to every activator in list order; an empty list
		// does nothing, and a null list throws before any activator runs.
		this.AnimationActivators.ForEach(animationActivator => animationActivator.TriggerEvent(eventName, time));
	}

}
}
