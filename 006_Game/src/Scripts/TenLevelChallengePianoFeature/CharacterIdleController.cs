/*
 * Switches a character between an idle clip and a celebrate clip through an AnimationActivator,
 * and turns the random idle player on or off to match.
 */
using Ixtarex.Engine;


namespace Game.Scripts.TenLevelChallengePianoFeature
{

	[Component("Scripts/TenLevelChallenge/CharacterIdleController")]
	public class CharacterIdleController : Component
	{
		#region Components
		private AnimationActivator _animationActivator;
		private RandomIdleAnimationPlayer _randomIdleAnimationPlayer;
		#endregion

		#region Properties
		public AnimationActivator AnimationActivator { set => _animationActivator = value; }
		public RandomIdleAnimationPlayer RandomIdleAnimationPlayer { set => _randomIdleAnimationPlayer = value; }

		public string IdleClipName { set => _idleClipName = value; }
		public string CelebrateClipName { set => _celebrateClipName = value; }
		#endregion

		#region Variables
		private string _idleClipName;
		private string _celebrateClipName;
		#endregion

		public void PlayIdle()
		{
			// The random idle player runs only in the idle state. Both methods enable the
			// activator before activating their clip name.
			_randomIdleAnimationPlayer.enabled = true;
			_animationActivator.enabled = true;

			_animationActivator.Activate(_idleClipName);
		}

		public void PlayCelebrate()
		{
			// Celebrate turns the random idle player off, and only PlayIdle turns it back on.
			_randomIdleAnimationPlayer.enabled = false;
			_animationActivator.enabled = true;

			_animationActivator.Activate(_celebrateClipName);
		}

	}

}
