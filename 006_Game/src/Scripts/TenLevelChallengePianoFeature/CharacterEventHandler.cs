/*
 * Turns named events from an embedded animator into callbacks while the component runs. The
 * handler is added in OnStart and removed in OnStop. The audio key passes the event name to the
 * audio action. The three jump names fire the start, ending and end actions. The animator must be
 * assigned before OnStart, since both start and stop call into it.
 */
using Ixtarex.Engine;
using System;


namespace Game.Scripts.TenLevelChallengePianoFeature
{

	[Component("Scripts/TenLevelChallenge/CharacterEventHandler")]
	public class CharacterEventHandler : Component
	{
		#region Components
		private EmbeddedAnimatorComponent _animator;
		#endregion

		#region Properties
		public EmbeddedAnimatorComponent Animator { set => _animator = value; }

		public string JumpStartedEventName { get; set; }
		public string JumpEndingEventName { get; set; }
		public string JumpEndedEventName { get; set; }

		public Action OnJumpStarted { set; get; }
		public Action OnJumpEnding { set; get; }
		public Action OnJumpEnded { set; get; }

		public Action<string> OnPlayAudio { set => _onPlayAudio = value; }
		public string EventKey { set => _eventKey = value; }
		#endregion

		#region Variables
		private Action<string> _onPlayAudio;
		private string _eventKey;
		#endregion

		public override void OnStart()
		{
			_animator.AddEventHandler(Animator_EventHandlers);
		}

		public override void OnStop()
		{
			_animator.RemoveEventHandler(Animator_EventHandlers);
		}

		private void Animator_EventHandlers(object sender, AnimatorEventArgs args)
		{
			// Events whose name is not a string, null included, are dropped.
			if (args.Name is string str)
			{
				HandleEventName(str);
			}
		}

		private void HandleEventName(string eventName)
		{
			// Checked first and returns early, so if the audio key equals a jump event name only
			// the audio callback runs. Names that match nothing are ignored.
			if (eventName == _eventKey)
			{
				_onPlayAudio?.Invoke(eventName);
				return;
			}

			if (eventName == JumpStartedEventName)
			{
				OnJumpStarted?.Invoke();
				return;
			}

			if (eventName == JumpEndingEventName)
			{
				OnJumpEnding?.Invoke();
				return;
			}

			if (eventName == JumpEndedEventName)
			{
				OnJumpEnded?.Invoke();
				return;
			}
		}

		/// <summary>
		/// The jump callback under the name the piano uses: called when the jump starts.
		/// </summary>
		public Action OnAnimJump { get => OnJumpStarted; set => OnJumpStarted = value; }

		/// <summary>
		/// The character whose animator events are handled.
		/// </summary>
		public Component Character => _animator;
	}

}
