/*
 * A button with an optional ribbon clip. ShowRibbon makes the ribbon visible and fully opaque.
 * Leaving the stage invokes and clears any stored tween cancellation token and hides the ribbon
 * again.
 */
using System;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;

namespace UserInterface.MovieClips
{
    public class ButtonDLC : UIButton
    {
        public MovieClip ribbon;
        private TweenCancellationToken cancellationToken;
        private const float kAnimTime = 150f;

        public ButtonDLC()
        {
            base.RemovedFromStage += ButtonDLC_RemovedFromStage;
        }

        public void ShowRibbon()
        {
            // Both ribbon methods return early when the clip has no ribbon child.
            if (ribbon is null)
                return;

            ribbon.Visible = true;
            ribbon.Alpha = 1f;
        }

        private void ButtonDLC_RemovedFromStage(object sender, EventArgs e)
        {
            cancellationToken?.Invoke();
            cancellationToken = null;
            HideRibbon(null);
        }

        private void HideRibbon(object param)
        {
            if (ribbon is null)
                return;

            ribbon.Visible = false;
        }
    }
}
