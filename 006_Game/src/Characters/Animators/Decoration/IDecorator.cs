using Ixtarex.Engine;
using Game.Scripts.TapLogic;

namespace Game.Characters.Animators.Decoration
{
	/// <summary>
	/// The hooks through which DecorableCharacterAnimationController hands a decorator its
	/// controller, the animator's events and the skill's cluster.
	/// </summary>
	public interface IDecorator
	{
		CharacterAnimationController CharacterAnimationController { set; }
		void Animator_EventHandlers(object sender, AnimatorEventArgs eventArgs);
		void OnSkillClusterActivated(Cluster cluster);
	}
}
