using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Logs;
using Ixtarex.Util;

namespace Ixtarex.Engine.UI.VFX
{
    /// <summary>
    /// Manager class for the VFX prefabs that come directly from unity and can be loaded directly from the manifest.
    /// </summary>
    public class VFXManager
	{     
		public enum ReleaseMode
		{
		    /// <summary>
		    /// Don't release instance automatically, you will release it manually when needed.
		    /// </summary>
		    Manual,

            /// <summary>
            /// When an instance's animation reaches it's end, the manager will automatically release it.
            /// </summary>
            AutoAtClipEnd,

            /// <summary>
            /// The manager will automatically release when an instance is removed from its parent container.
            /// </summary>
            AutoRemovedFromStage,
		}

	        private World world;

	        /// <summary>
	        /// Pooled VFX objects, by file name.
	        /// </summary>
	        private Dictionary<string, List<VFX>> pools;

	        /// <summary>
	        /// Dictionary to store VFX objects that are waiting for their clip to end so 
	        /// we can release them and put them back in the manager.
	        /// key is the GameObject that has the VFX and value is VFX object.
	        /// </summary>
	        private Dictionary<GameObject, VFX> waitingForClipEnd;


		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="world">The parent world.</param>
		public VFXManager( World world )
		{
		    this.world = world;

		    pools = new Dictionary<string, List<VFX>>();
		    waitingForClipEnd = new Dictionary<GameObject, VFX>();
        }

		/// <summary>
		/// Destroys all instances and pooled objects.
		/// </summary>
		public void Destroy()
		{						
			// Only empties the dictionaries; instances keep their animator subscriptions and stay
			// attached to their parents.
			waitingForClipEnd.Clear();
			pools.Clear();
		}
		
		private void Vfx_AddedToStage(object sender, EventArgs e)
		{				
			VFX vfx = (sender as VFX);
			
			// The handler is hooked on stage entry and unhooked on exit, so an instance off stage
			// never triggers a release.
			vfx.AnimatorComponent.EventHandlers += AnimatorComponent_EventHandlers;
		}
		
		private void Vfx_RemovedFromStage(object sender, EventArgs e)
		{			
			// The sender must be a VFX; the as-cast gives null otherwise, and the next line
			// throws.
			VFX vfx = (sender as VFX);	
			
			//Go to default animation frame, so when an object is retrieved from the pool it won't glitch
			vfx.AnimatorComponent.Loop = false;
			// Plays at EndFrame / FrameRate seconds, the time of the last frame; for example, 30 /
			// 30 gives 1 second.
			vfx.AnimatorComponent.Play(vfx.AnimatorComponent.EndFrame / vfx.AnimatorComponent.FrameRate);
		
			vfx.AnimatorComponent.EventHandlers -= AnimatorComponent_EventHandlers;
		}

        /// <summary>
        /// Handles the animator component event.
        /// </summary>
        /// <param name="sender">Object that trigered the event</param>
        /// <param name="e">Event arguments - contains the name of the event that was triggered</param>
        private void AnimatorComponent_EventHandlers(object sender, AnimatorEventArgs e)
		{
			// Only ClipEnd releases an instance; every other animator event is ignored.
			if(e.Name != AnimatorEventArgs.ClipEnd)
				return;
			
			ReleaseInstance(sender as VFX);
		}
		
		/// <summary>
		/// Releases an instance - when the animation ends has stopped or when it is removed from the stage.
		/// </summary>
		/// <param name="vfx">The VFX to be released.</param>
		public void ReleaseInstance(VFX vfx)
		{				
			// The VFX must have a parent, otherwise this line throws.
			vfx.Parent.RemoveChild(vfx);
	        //We move the object outside the scene, so it doesn't show up again when it goes in the pool.
			vfx.X = 1000;
			vfx.Y = 1000;
		}
	}
}
