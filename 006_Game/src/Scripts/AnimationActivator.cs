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
	private GameObject meshObject;
	private string idleClipName;
	private bool idleLoop;
	private Dictionary<String, String> activationTable;
	private Action onPlayIdleClip;
	private Action onTriggerEvent;
	private bool playIdleClipOnStart;
	private bool playIdleClipOnClipEnd;
	private bool searchForAnimatorInAllComponents;

	[Setter] public GameObject MeshObject { set{ meshObject = value; } } // Target for embedded animator component

	[Setter] public string IdleClipName { set{ idleClipName = value; } } // Clip name to play when idle is activated
	[Setter] public bool IdleLoop { set{ idleLoop = value; } } // Loop idle clip
	[Setter] public Dictionary<String, String> ActivationTable { set{ activationTable = value; } } // SCRIPT parameter

	[Setter] public Action OnPlayIdleClip { set{ onPlayIdleClip = value; } } // SCRIPT parameter
	[Setter] public Action OnTriggerEvent { set{ onTriggerEvent = value; } } // SCRIPT parameter
	/// <summary>
	/// Unlike the Action setters, this is an event: other components subscribe with += and only
	/// this class can raise it.
	/// </summary>
	public event Action OnClipEnd;
	[Setter] public bool PlayIdleClipOnStart { set{ playIdleClipOnStart = value; } } // Exposed for AnimationSequence component

	[Setter] public bool PlayIdleClipOnClipEnd { set{ playIdleClipOnClipEnd = value; } } // Exposed for AnimationSequence component
	public EmbeddedAnimatorComponent Animator { get; private set; } // Exposed for AimationSequence. At OnCreate Animator is valid, but Animator.Target is null unless SearchForAnimatorInAllComponents == true

	[Setter] public bool SearchForAnimatorInAllComponents { set{ searchForAnimatorInAllComponents = value; } } // Exposed for AminationInitializer. Used in SVA where we cannot know where the EmbeddedAnimatorComponent is, because it differs from first to 3rd CSets

	/// <summary>
	/// Finds the animator (on the mesh object, or on this object; anywhere below this object when
	/// asked to search all components), follows its events and, when asked, starts the idle clip.
	/// </summary>
	public override void OnStart() {
		GameObject target = meshObject ?? GameObject;
		Animator = searchForAnimatorInAllComponents
			? GameObject.GetComponentInChildren<EmbeddedAnimatorComponent>()
			: target.GetComponent<EmbeddedAnimatorComponent>();
		Animator?.AddEventHandler(OnAnimatorEvent);

		if (playIdleClipOnStart)
			PlayIdleClip();
	}

	public override void OnStop() {
		Animator?.RemoveEventHandler(OnAnimatorEvent);
	}

	/// <summary>
	/// Plays, once and from the time given, the clip that the activation table names for the
	/// event; an event the table does not name plays nothing.
	/// </summary>
	public void TriggerEvent(string eventName, float time = 0f) {
		string clipName;
		if (Animator == null || activationTable == null || !activationTable.TryGetValue(eventName, out clipName))
			return;

		SetClipName(clipName, false);
		Animator.Play(time);
		onTriggerEvent?.Invoke();
	}

	/// <summary>
	/// Plays the clip that the activation table names for this activation.
	/// </summary>
	public void AnimationActivated() {
		TriggerEvent(nameof(AnimationActivated));
	}

	public void Pause() {
		Animator?.Pause(true);
	}

	public void Resume() {
		Animator?.Pause(false);
	}

	/// <summary>
	/// Plays the current clip on from the time given (seconds).
	/// </summary>
	public void SetTime(float time) {
		Animator?.Play(time);
	}

	public void PlayIdleClip() {
		if (Animator == null || idleClipName == null)
			return;

		SetClipName(idleClipName, idleLoop);
		Animator.Play();
		onPlayIdleClip?.Invoke();
	}

	private void SetClipName(string clipName, bool loop) {
		Animator.Clip = clipName;
		Animator.Loop = loop;
	}

	private void OnAnimatorEvent(object sender, AnimatorEventArgs e) {
		if (e.Name == AnimatorEventArgs.ClipEnd)
			OnAnimatorEventClipEnd();
	}

	/// <summary>
	/// Tells the end of a clip and, when asked, goes back to the idle clip (a looping idle clip
	/// goes on by itself).
	/// </summary>
	private void OnAnimatorEventClipEnd() {
		OnClipEnd?.Invoke();

		if (playIdleClipOnClipEnd && !(Animator.Clip == idleClipName && idleLoop))
			PlayIdleClip();
	}

	/// <summary>
	/// Raised when a clip has played to its end.
	/// </summary>
	public event Action AnimationCompleteEvent { add { OnClipEnd += value; } remove { OnClipEnd -= value; } }

	/// <summary>
	/// Raised when a clip started by Activate or Trigger is replaced by another before its end.
	/// </summary>
	public event Action AnimationInterruptEvent;

	private bool isPlayingClip;

	/// <summary>
	/// Plays the clip of that name once.
	/// </summary>
	public void Activate(string clipName) {
		if (Animator == null)
			return;

		StartClip();
		SetClipName(clipName, false);
		Animator.Play();
	}

	/// <summary>
	/// Plays the clip that the activation table names for the event; false when it names none.
	/// </summary>
	public bool Trigger(string eventName) {
		if (Animator == null || activationTable == null || !activationTable.ContainsKey(eventName))
			return false;

		StartClip();
		TriggerEvent(eventName);
		return true;
	}

	private void StartClip() {
		if (isPlayingClip)
			AnimationInterruptEvent?.Invoke();
		isPlayingClip = true;
		OnClipEnd -= EndClip;
		OnClipEnd += EndClip;
	}

	private void EndClip() {
		isPlayingClip = false;
	}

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
