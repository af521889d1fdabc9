/*
 * Abstract base for a component that drives an embedded animator. OnStart and OnStop are sealed,
 * so derived classes cannot override them and instead plug in through SetUpOnStart, TearDownOnStop
 * and HandleEvent.
 */
using Ixtarex.Engine;
using Ixtarex.Logs;

namespace Game.Characters
{
	public abstract class BaseAnimatorComponent : Component
	{
		private bool setClipNameRecursively;
		private LoopMode setLoopRecursively;

		/// <summary>
		/// Protected so every derived class works with the same embedded animator through this one
		/// field.
		/// </summary>
		protected EmbeddedAnimatorComponent animator;

		public bool SetClipNameRecursively
		{
            set
			{
                
			}
		}

		public LoopMode SetLoopRecursively
		{
			set
			{

			}
		}

		// Event handlers

		public sealed override void OnStart()
		{
		}

        public sealed override void OnStop()
        {
        }

		private void Animator_EventHandlers(object sender, AnimatorEventArgs e)
		{
		}

		// Abstract Methods
		protected abstract void SetUpOnStart();
		protected abstract void TearDownOnStop();	// allow derived classes to do proper cleanup after they have been disabled
		protected abstract void HandleEvent(AnimatorEventArgs e);
		
		// Setters

		protected void SetClipName(string clipName)
		{
            
		}

		protected void SetLoop(bool loop)
		{
		}
	}
}
