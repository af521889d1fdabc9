/*
 * Exposes a task that completes when the transition clip's frame script runs, so callers can await
 * the midpoint of the cover animation. AnimToMidTask is usable only after the control is added to
 * stage, because its source is created there.
 */
using System;
using System.Threading.Tasks;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;

namespace UserInterface.MovieClips
{
	public class TransitionCover : Ixtarex.Engine.UI.Controls.Control
	{
		public Task AnimToMidTask => animToMidCompletion.Task;
		private TaskCompletionSource<object> animToMidCompletion;
		
		private Sprite cover;
		
		public TransitionCover()
		{
			AddedToStage += TransitionCover_AddedToStage;
		}
		
		void TransitionCover_AddedToStage(object sender, EventArgs e)
		{
			cover = GetChildByName("cover") as Sprite;
			animToMidCompletion = new TaskCompletionSource<object>();

			var clip = GetChildByName($"Jewels_transition") as MovieClip;
			 
			if (clip != null)
			{
				// The clip is stopped on that frame, and TrySetResult tolerates the script running
				// again after the task has completed.
				clip._FrameScript += mc => { mc.Stop(); animToMidCompletion.TrySetResult(null); };
			}
		}

	}
}
