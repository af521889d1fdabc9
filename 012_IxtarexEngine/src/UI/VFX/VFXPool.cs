using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Util;

namespace Ixtarex.Engine.UI.VFX
{
    /// <summary>
    /// A VFX pool that dynamically increases its size when needed.
    /// </summary>
	public class VFXPool : WorldDisplay
	{			
	    /// <summary>
	    /// The filename of the animated graphic of the VFX.
	    /// </summary>
	    private string filename;

	    /// <summary>
	    /// Set to true if the animation should automatically be release (returned to pool) at the end of the @ClipEnd event.
	    /// </summary>
	    private bool autoReleaseAtClipEnd;

	    /// <summary>
	    /// The number of instances to prepool.
	    /// </summary>
	    private int instancesToPrePool;

        /// <summary>
        /// A dictionary of wich objects are played (the key) and VFX objects linked to the key (the value).
        /// </summary>
		/// <value>A dictionary of GameObject as key and a VFX object as its value.</value>
	    private Dictionary<GameObject, VFX> waitingForClipEnd = new Dictionary<GameObject, VFX>();

        /// <summary>
        /// The release set is a set of VFX objects that are currently playing.
        /// </summary>
        /// <value>A hash set of VFX objects.</value>
	    private HashSet<VFX> releaseSet = new HashSet<VFX>();
		
		/// <summary>
		/// On addition to stage, add this pool to the manager.
		/// </summary>
		/// <param name="sender">The object that triggered the event.</param>
		/// <param name="e">Event information.</param>
		private void AddedToStageHandler(object sender, EventArgs e)
		{		
		}
		
		/// <summary>
		/// On removal from stage, release all instances and return the objects to the pool.
		/// </summary>
		/// <param name="sender">The object that triggered the event.</param>
		/// <param name="e">Event information.</param>
		private void RemovedFromStageHandler(object sender, EventArgs e)
		{		
		}
		
		/// <summary>
		/// Clears the pool.
		/// </summary>
		private void Clear()
		{			
		}

		/// <inheritdoc />
		public override void Advance( ref TimeSpan dt )
		{
			// Nothing advances while the pool is on no stage with a world: neither the update
			// handlers nor the playing VFX.
			World world = Stage != null ? Stage.World : null;
			if ( world != null )
			{
				// dt is a ref parameter, and an anonymous delegate cannot capture one, so a local
				// copy is captured instead.
				TimeSpan delta = dt;
				world.VisitTilComponent<UpdateHandler>(delegate(UpdateHandler h)
				{
					h.OnUpdate(delta);
				});

				// Only instances in releaseSet advance. The same dt reference goes to each one, so
				// if one instance changes it, the rest see the change.
				foreach ( VFX vfx in releaseSet )
				{
					vfx.Advance(ref dt);
				}
			}
		}
		
		/// <summary>
		/// Handles the animator component event.
		/// </summary>
		/// <param name="sender">Object that trigered the event</param>
		/// <param name="e">Event arguments - contains the name of the event that was triggered</param>
		private void AnimatorEventHandler(object sender, AnimatorEventArgs e)
		{
			if(e.Name != AnimatorEventArgs.ClipEnd)
				return;
			
			ReleaseInstance(sender as VFX);
		}
		
		/// <summary>
		/// Releases the instance and removes it from the set of playing objects.
		/// </summary>
		/// <param name="vfx">The VFX to be released.</param>
        public void ReleaseInstance(VFX vfx)
        {
            // Must not be reached from inside the Advance loop, because changing releaseSet during
            // its foreach throws. Removing an absent item from the HashSet is a no-op.
            RemoveChild(vfx);
            releaseSet.Remove(vfx);
        }
    }
}
