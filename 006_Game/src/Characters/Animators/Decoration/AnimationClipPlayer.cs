/*
 * Replays a configured list of clips when the character's animator reports a chosen trigger clip.
 * The owning controller forwards each animator event to Animator_EventHandlers. When the event's
 * clip name equals triggerAnimationClipName, every entry in animationClipTimings is forced on the
 * controller in list order, each with its own loop count. Both settings come from the write-only
 * properties or from SetFastValue.
 */
using Ixtarex.Engine;
using System.Collections.Generic;
using Game.Scripts.TapLogic;
using Ixtarex.Aspects;

namespace Game.Characters.Animators.Decoration
{
	[ComponentAttribute ("Animations/CharacterAnimationControllerDecorators/AnimationClipPlayer", false)]
	public partial class AnimationClipPlayer : Decorator, IFastAccess
	{
		private string triggerAnimationClipName;

		private List<AnimationClipTiming> animationClipTimings;

		public string TriggerAnimationClipName
		{
			set
			{
				triggerAnimationClipName = value;
			}
		}

		public List<AnimationClipTiming> AnimationClipTimings
		{
			set
			{
				animationClipTimings = value;
			}
		}

		public override void Animator_EventHandlers (object sender, AnimatorEventArgs eventArgs)
		{
			var triggerClip = eventArgs.ClipName; 
			// Plain string equality, so an unset trigger name matches only an event whose clip
			// name is also null.
			var isTriggerClip = triggerClip == triggerAnimationClipName;
			if (isTriggerClip)
			{
				PlayAnimationClipTimings ();
			}
		}

		private void PlayAnimationClipTimings ()
		{
			// Entries are forced one after another in list order; an empty list forces nothing.
			animationClipTimings.ForEach (clipTiming =>
				{
					var clipName = clipTiming.ClipPath;
					var loop = clipTiming.NumLoop;
					CharacterAnimationController.ForceAnimation (clipName, loop: loop);
				});
		}

		public AnimationClipPlayer()
		{
			InitFastAccess();
		}

		void IFastAccess.SetFastValue (int token, int level, object value)
		{
			// Writes a field chosen by token without reflection; only level 0 is handled, and an
			// unknown token or level leaves the object unchanged.
			switch (token)
			{
				case 797:
					{
						switch (level)
						{
							case 0:
								triggerAnimationClipName = (string)value;
								break;
						}
						break;
					}
				case 4472:
					{
						switch (level)
						{
							case 0:
								animationClipTimings = (List<AnimationClipTiming>)value;
								break;
						}
						break;
					}
			}
		}


		static Dictionary<FastTokenKey, int> __FastAccessMap;
	}
}
