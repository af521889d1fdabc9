using System.Runtime.CompilerServices;
using Ixtarex.Engine;

namespace Game.Scripts.Spawning.SpecialSpawnerSubComponents
{
	/// <summary>
	/// Controls the animation of a special tile.
	/// </summary>
	public class AnimationController
	{
		private EmbeddedAnimatorComponent animator;
		private string spawnAnimationClipName;

		/// <summary>
		/// Gets or sets the animator bound to the parent GameObject.
		/// </summary>
		public EmbeddedAnimatorComponent Animator
		{
			set { animator = value; }
		}
		
		/// <summary>
		/// Gets or sets the name of the spawn animation.
		/// </summary>
		public string SpawnAnimationClipName
		{
			set { spawnAnimationClipName = value; }
		}

		/// <summary>
		/// Plays the spawn clip.
		/// </summary>
		public void PlaySpawnAnimation()
		{
			// Plays the clip once rather than looping. Animator and SpawnAnimationClipName must
			// both be set before this call.
			animator.Loop = false;
			animator.Play(spawnAnimationClipName);
		}
	}
}
