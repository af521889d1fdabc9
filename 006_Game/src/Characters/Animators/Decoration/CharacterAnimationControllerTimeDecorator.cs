/*
 * Changes the character animator's global time scale for the length of a skill and restores it
 * afterwards. On skill cluster activation, it saves the animator's current scale, marks it as
 * saved, and applies animatorGlobalTimeScale. The saved value is written back when the skill-end
 * clip event arrives or when the component stops. The animator is looked up fresh on each access,
 * through the node's Tile and that tile's parent character.
 */
using System.Collections.Generic;
using Ixtarex.Engine;
using Game.Scripts;
using Game.Scripts.TapLogic;
using Ixtarex.Aspects;

namespace Game.Characters.Animators.Decoration
{
	[ComponentAttribute ("Animations/CharacterAnimationControllerDecorators/Time", false)]
	internal partial class CharacterAnimationControllerTimeDecorator : Decorator, IFastAccess
	{
		private float animatorGlobalTimeScale;

		public float AnimatorGlobalTimeScale
		{
			set
			{
				animatorGlobalTimeScale = value;
			}
		}

		private CharacterAnimatorComponent Animator
		{
			get
			{
				// The null-conditional chain yields null instead of throwing when the node, its
				// Tile or the parent character is missing.
				var parentCharacter = Node?.GetComponent<Tile>()?.ParentCharacter;
				return parentCharacter?.Animator;
			}
		}

		private float originalAnimatorGlobalTimeScale;

		private bool hasOriginalAnimatorGlobalTimeScale;

		private string triggerSkillEndAnimationClip;

		public override void OnStop ()
		{
			base.OnStop ();

			ResetAnimatorGlobalTimeScale ();
		}

		public override void OnSkillClusterActivated (Cluster cluster)
		{
			base.OnSkillClusterActivated (cluster);

			var animator = Animator;
			// The old value is saved before it is overwritten, so a reset restores the scale from
			// before this skill, for example 1 after a 0.5 slow-down.
			originalAnimatorGlobalTimeScale = animator.GlobalTimeScale;
			hasOriginalAnimatorGlobalTimeScale = true;
			animator.GlobalTimeScale = animatorGlobalTimeScale;
		}

		public override void Animator_EventHandlers (object sender, AnimatorEventArgs eventArgs)
		{
			var triggerClip = eventArgs.ClipName; 
			if (triggerClip == triggerSkillEndAnimationClip)
			{
				ResetAnimatorGlobalTimeScale ();
			}
		}

		private void ResetAnimatorGlobalTimeScale ()
		{
			var animator = Animator;
			// The flag stops a reset from writing the default 0 before any activation has saved a
			// real scale.
			if (animator != null && hasOriginalAnimatorGlobalTimeScale)
			{
				animator.GlobalTimeScale = originalAnimatorGlobalTimeScale;
			}
		}

		public CharacterAnimationControllerTimeDecorator()
		{
			InitFastAccess();
		}

		void IFastAccess.SetFastValue (int token, int level, object value)
		{
			// Besides writing the scale field, one token runs OnStop, so a fast-access call can
			// also trigger the restore.
			switch (token)
			{
				case 806:
					{
						switch (level)
						{
							case 0:
								animatorGlobalTimeScale = (float)value;
								break;
						}
						break;
					}
				case 3405:
					{
						switch (level)
						{
							case 0:
								OnStop();
								break;
						}
						break;
					}
			}
		}


		static Dictionary<FastTokenKey, int> __FastAccessMap;
	}
}
