using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Scripts {
[Component("Scripts/AnimationSequence")]
public class AnimationSequence : Component {
	private AnimationActivator animationActivator;
	private List<AnimationSequenceElement> elements;
	private bool disablePlayIdleClipOnClipEnd;
	// the element to play next
	private int next;

	[Setter] public AnimationActivator AnimationActivator { set{ animationActivator = value; } } // Exposed for AminationInitializer

	[Setter] public List<AnimationSequenceElement> Elements { set{ elements = value; } }

	[Setter] public bool DisablePlayIdleClipOnClipEnd { set{ disablePlayIdleClipOnClipEnd = value; } } // User aspect to disable default OnClipEnd behaviour

	/// <summary>
	/// Triggers the elements' events on the activator in order, each after its own delay.
	/// </summary>
	public void PlayAnimationSequence() {
		HandlePlayIdleClipOnClipEnd();
		next = 0;
		PlayNext();
	}

	private void PlayNext() {
		if (elements == null || next >= elements.Count)
			return;

		AnimationSequenceElement element = elements[next++];
		DelayedAction delayed = GameObject.GetComponent<DelayedAction>() ?? GameObject.AddComponent<DelayedAction>();
		delayed.Init(element.Delay, () => {
			TriggerEvent(element);
			PlayNext();
		});
	}

	private void TriggerEvent(AnimationSequenceElement element) {
		animationActivator.TriggerEvent(element.EventName);
	}

	private void HandlePlayIdleClipOnClipEnd() {
		animationActivator.PlayIdleClipOnClipEnd = !disablePlayIdleClipOnClipEnd;
	}

	/// <summary>
	/// Each element pairs an event name with a wait before it; Elements keeps them as an ordered
	/// list.
	/// </summary>
	public class AnimationSequenceElement {
		[Setter] public string EventName { get; set; }
		[Setter] public Time Delay { get; set; }
	}
}
}
