/*
 * Holds a character's data, skill and required tag, all fixed at construction, and subscribes to
 * the skill's PropertyChanged event so the character hears of changes to its skill.
 */
using Game.DataTables;
using Game.Scripts.CharacterSkills;
using Ixtarex.Engine;
using Game.Characters.Animators;
using System;

using static Game.Characters.Animators.CharacterAnimationController;

namespace Game.Characters
{
	public class Character
	{
		public CharacterData Data { get; }
		public CharacterSkill Skill { get; }
		public string RequiredTag { get; }

		/// <summary>
		/// Raised when the character goes away; animation controllers listening to it let go of it.
		/// </summary>
		public event Action DestroyedEvent;

		CharacterAnimationController animationController;

		public CharacterAnimationController AnimationController
		{
			set
			{
			}
		}

		public Character(CharacterData data, CharacterSkill skill, string requiredTag)
		{
			Data = data;
			Skill = skill;
			RequiredTag = requiredTag;

			// skill must not be null, since this line dereferences it. The skill's event now holds
			// a reference to this character, so the skill keeps the character reachable until the
			// handler is removed.
			Skill.PropertyChanged += Skill_PropertyChanged;
		}

		private void Skill_PropertyChanged(Component sender, string propertyName)
		{
		}
	}
}
