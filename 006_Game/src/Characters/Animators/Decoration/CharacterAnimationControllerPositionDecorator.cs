/*
 * Moves the character by a configured offset while a skill plays and moves it back afterwards,
 * using notifications. When a skill cluster is activated, it sends an offset notification with the
 * configured position. When the animator reports triggerSkillEndAnimationClip, it sends one with
 * Vector3.zero. Both moves share the same duration, ease function and ease direction, so the
 * return uses the same timing as the outbound move.
 */
using System.Collections.Generic;
using Ixtarex.Engine;
using Game.Scripts.TapLogic;
using Game.Utils;
using Ixtarex.Aspects;

namespace Game.Characters.Animators.Decoration
{
	[ComponentAttribute ("Animations/CharacterAnimationControllerDecorators/Position", false)]
	internal partial class CharacterAnimationControllerPositionDecorator : Decorator, IFastAccess
	{
		private EaseHelper.BaseFunction characterOffsetEaseType;

		private EaseHelper.Direction characterOffsetEaseDirection;

		private Vector3 characterOffsetPosition;

		private Time characterOffsetDuration;

		private string triggerSkillEndAnimationClip;

		public Vector3 CharacterOffsetPosition
		{
			set
			{
				characterOffsetPosition = value;
			}
		}

		public Time CharacterOffsetDuration
		{
			set
			{
				characterOffsetDuration = value;
			}
		}

		public EaseHelper.BaseFunction CharacterOffsetEaseType
		{
			set
			{
				characterOffsetEaseType = value;
			}
		}

		public EaseHelper.Direction CharacterOffsetEaseDirection
		{
			set
			{
				characterOffsetEaseDirection = value;
			}
		}

		public override void OnSkillClusterActivated (Cluster cluster)
		{
			base.OnSkillClusterActivated (cluster);

			MoveToOffsetPosition ();
		}

		public override void Animator_EventHandlers (object sender, AnimatorEventArgs eventArgs)
		{
			var triggerClip = eventArgs.ClipName; 
			// Any other clip name leaves the current offset in place.
			if (triggerClip == triggerSkillEndAnimationClip)
			{
				MoveToOriginalPosition ();
			}
		}

		private void MoveToOffsetPosition ()
		{
			MoveTo (characterOffsetPosition);
		}

		private void MoveToOriginalPosition ()
		{
			// A zero vector means no offset, which takes the character back to its unshifted
			// position.
			MoveTo (Vector3.zero);
		}

		private void MoveTo (Vector3 position)
		{
			// The argument order is target offset, duration, ease direction, then ease function;
			// the movement itself is left to whatever handles characterOffset.OFFSET.
			SendNotification (characterOffset.OFFSET, position, characterOffsetDuration, characterOffsetEaseDirection, characterOffsetEaseType);
		}

		public CharacterAnimationControllerPositionDecorator()
		{
			InitFastAccess();
		}

		void IFastAccess.SetFastValue (int token, int level, object value)
		{
			// Each token writes one of the four offset settings at level 0 only; anything else is
			// ignored.
			switch (token)
			{
				case 802:
					{
						switch (level)
						{
							case 0:
								characterOffsetPosition = (Vector3)value;
								break;
						}
						break;
					}
				case 803:
					{
						switch (level)
						{
							case 0:
								characterOffsetDuration = (Time)value;
								break;
						}
						break;
					}
				case 804:
					{
						switch (level)
						{
							case 0:
								characterOffsetEaseType = (EaseHelper.BaseFunction)value;
								break;
						}
						break;
					}
				case 805:
					{
						switch (level)
						{
							case 0:
								characterOffsetEaseDirection = (EaseHelper.Direction)value;
								break;
						}
						break;
					}
			}
		}


		static Dictionary<FastTokenKey, int> __FastAccessMap;
	}
}
