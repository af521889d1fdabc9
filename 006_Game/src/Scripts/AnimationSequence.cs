using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Scripts {
[Component("Scripts/AnimationSequence")]
public class AnimationSequence : Component {

	[Setter] public AnimationActivator AnimationActivator { set{} } // Exposed for AminationInitializer

	[Setter] public List<AnimationSequenceElement> Elements { set{} }

	[Setter] public bool DisablePlayIdleClipOnClipEnd { set{} } // User aspect to disable default OnClipEnd behaviour

	public void PlayAnimationSequence() {}

	private void TriggerEvent(AnimationSequenceElement element) {}

	private void HandlePlayIdleClipOnClipEnd() {}

	/// <summary>
	/// Each element pairs an event name with a wait before it; Elements keeps them as an ordered
	/// list.
	/// </summary>
	public class AnimationSequenceElement {
		[Setter] public string EventName { set{} }
		[Setter] public Time Delay { set{} }
	}
}
}
