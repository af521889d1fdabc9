/*
 * Progress panel for a progress event that shows the event's title and marks itself as having
 * progress. Its AddedToStage handler does nothing, and RefreshRender ties the cross clip's
 * visibility to HasProgress.
 */
using System;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Animation;
using Game;
using Game.SocialEvents;
using Game.SocialEvents.ConcreteEvents;
using Game.Components;

namespace UserInterface.MovieClips
{
    [RuntimeExecutable("UserInterface.MovieClips", "MovieClip")]
    public class ProgressEventProgressPanel : EventProgressPanel
    {
        public Ixtarex.Engine.UI.Flash.Display.MovieClip arrow;
        public Ixtarex.Engine.UI.Flash.Display.MovieClip suitcaseLeft;
        public Ixtarex.Engine.UI.Flash.Display.MovieClip suitcaseRight;
        public Ixtarex.Engine.UI.Flash.Display.MovieClip cross;

        public ProgressEventProgressPanel(ProgressEvent progressEvent)
        {
            this.AddedToStage += ProgressEventProgressPanel_AddedToStage;


            // The title is read once here, so later changes to the event's title are not shown.
            this.textTitle.Text = progressEvent.Title;

            HasProgress = true;
        }

        private void ProgressEventProgressPanel_AddedToStage(object sender, EventArgs e)
        {
        }

        private void RefreshRender()
        {
            // The constructor always sets HasProgress, so this shows the cross whenever it runs.
            this.cross.Visible = HasProgress;
        }
    }
}
