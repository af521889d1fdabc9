/*
 * Starts a cluster flyer after a delay when the animator reports a matching event.
 * Animator_EventHandlers reacts only when the clip name equals triggerEventName and the event role
 * is "Generate". It then queues a DelayedAction on the game's action list. When that action fires
 * after startFlyerDelay, StartFlyerFx can reset the owner's rotation to identity, then asks the
 * parent character's cluster to start the flyer with flyerFileName.
 */
using Ixtarex.Engine;
using System.Collections.Generic;
using Ixtarex.Aspects;

namespace Game.Characters.Animators.Decoration
{
	[ComponentAttribute ("Animations/CharacterAnimationControllerDecorators/ClusterFlyerHandler", false)]
	public partial class ClusterFlyerHandler : Decorator, IFastAccess
	{
		private string triggerEventName;

		private bool resetWorldRotation;

		private Time startFlyerDelay;

		public string TriggerEventName
		{
			set
			{
				triggerEventName = value;
			}
		}

		public Time StartFlyerDelay
		{
			set
			{
				startFlyerDelay = value;
			}
		}

		public bool ResetWorldRotation
		{
			set
			{
				resetWorldRotation = value;
			}
		}

		public override void Animator_EventHandlers (object sender, AnimatorEventArgs eventArgs)
		{
			var triggerClip = eventArgs.ClipName; 
			var role = eventArgs.Role;
			// Both conditions must hold; the same clip name with any other role is ignored.
			var isTriggerClip = 
			triggerClip == triggerEventName && 
			role == "Generate";
			if (isTriggerClip)
			{
				StartDelayedFlyerFx ();
			}
		}

		private void StartDelayedFlyerFx ()
		{
			// startFlyerDelay is read now, while resetWorldRotation and the cluster are read only
			// when the delayed action fires.
			var me = this;
			var delayedAction = new DelayedAction (
				() => 
				{
					me.StartFlyerFx ();
				}, startFlyerDelay);
			me.Game.Actions += delayedAction;
		}

		private void StartFlyerFx ()
		{
			var me = this;

			var parentCluster = parentCharacter.Cluster;
			var shouldResetRotation = resetWorldRotation;
			if (shouldResetRotation)
			{
				// The rotation is reset before StartFlyer is called, so the flyer starts with the
				// owner already unrotated.
				me.Owner.Transform.Rotation = Quaternion.identity;
			}
			parentCluster.StartFlyer (parentCharacter, me.flyerFileName);
		}

		public ClusterFlyerHandler()
		{
			InitFastAccess();
		}

		void IFastAccess.SetFastValue (int token, int level, object value)
		{
			// Each token writes one setting at level 0 only; any other token or level is ignored.
			switch (token)
			{
				case 807:
					{
						switch (level)
						{
							case 0:
								triggerEventName = (string)value;
								break;
						}
						break;
					}
				case 808:
					{
						switch (level)
						{
							case 0:
								startFlyerDelay = (Time)value;
								break;
						}
						break;
					}
				case 809:
					{
						switch (level)
						{
							case 0:
								resetWorldRotation = (bool)value;
								break;
						}
						break;
					}
			}
		}


		static Dictionary<FastTokenKey, int> __FastAccessMap;
	}
}
