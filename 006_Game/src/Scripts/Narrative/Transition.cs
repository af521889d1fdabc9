/*
 * Holds the fade-in and fade-out times, the fade value and the completion callbacks for a
 * narrative transition, and tracks whether it was canceled. Cancelling stops the running fade
 * coroutine when there is one and then drops both callbacks.
 */
using System;
using Ixtarex;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game.Scripts.Narrative {
	[Component("Scripts/Narrative/Transition")]
	public class Transition : Component, IFastAccess {
		
		Action _onFadeInComplete;
		Action _onFadeOutComplete;
		bool _dontDestroyFadeSpriteAfterEnd;
        
		float fade;
		float fadeInTime;
		float fadeOutTime;

		public bool DontDestroyFadeSpriteAfterEnd { set { _dontDestroyFadeSpriteAfterEnd = value; } }
		public Action OnFadeInComplete { set { _onFadeInComplete = value; } }
		public Action OnFadeOutComplete { set { _onFadeOutComplete = value; } }
		public float Fade { set { fade = value; } }
		public bool Canceled { get; private set; }

		// The fade being run, stopped on a cancel; StartTransition runs none, so it stays null.
		Coroutine Running;
        
		public Transition(float fadeInTime, float fadeOutTime)
		{
			this.fadeInTime = fadeInTime;
			this.fadeOutTime = fadeOutTime;
		}

		public void StartTransition()
		{
			// Only the flag is reset, so a transition can be started again after a cancel.
			Canceled = false;
		}

		public void CancelTransition()
		{
			Canceled = true;
			if(Running != null)
				ExecutionAgent.Current.Stop(Running);
			
			// Clearing the callbacks means a canceled transition fires neither completion action
			// afterwards.
			TransitionOver();
		}

		void TransitionOver()
		{
			_onFadeInComplete = null;
			_onFadeOutComplete = null;
		}
	}
}
