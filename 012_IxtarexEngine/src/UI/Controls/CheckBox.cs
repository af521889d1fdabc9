using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Tween;
using Ixtarex.Templates;

using System;

namespace Ixtarex.Engine.UI.Controls
{
    /// <summary>
    /// Button that flips its checked state on tap and animates the check clip to match.
    /// </summary>
    public class CheckBox : Button
    {
        protected MovieClip check;

        protected bool state;

        /// <summary>
        /// Occurs when Checked.
        /// </summary>
        public event EventHandler CheckedChanged;

        /// <summary>
        /// Sets a value indicating whether [checked].
        /// </summary>
        /// <value>
        /// <c>true</c> if [checked]; otherwise, <c>false</c>.
        /// </value>
        public bool Checked
        {
            set
            {
                // Assigning the current value again starts no transition and raises no event.
                if (state != value)
                {
                    state = value;
                    // The transition starts before CheckedChanged, and handlers already see the
                    // new state.
                    StartTransition();
                    OnCheckChanged();
                }
            }
        }

        public CheckBox()
        {
        }

        private void AddedToStageHandler(object sender, EventArgs e)
        {
            TouchTap += TapHandler;
        }

        private void RemovedFromStageHandler(object sender, EventArgs e)
        {
            TouchTap -= TapHandler;
        }

        private void TapHandler(object sender, TouchEventArgs touchEvent)
        {
            Checked = !state;
        }

        private void OnCheckChanged()
        {
            if (CheckedChanged != null)
            {
                CheckedChanged(this, EventArgs.Empty);
            }
        }

        protected virtual void StartTransition()
        {
            if (check != null)
            {
                // A tween still running on the check clip is killed through this button before a
                // new one starts.
                if (TweenHelper.tweenManager.Contains(check))
                {
                    TweenHelper.Kill(this);
                }

                if (state)
                {
                    // Checking plays the clip to its last frame over 0.5 seconds in 30-per-second
                    // frame steps, then sets Selected to true.
                    TweenHelper.Tween(
                        this,
                        0.5f,
                        new PropertyTask(new PublicPropertyAccessor<int>(check, "currentFrame" /* using direct setter will produce the wrong result */), check.GetFrameCount(), LoopType.None, false),
                        new DelayTask(0.0f),
                        new FrameTask(TweenHelper.MILLISECONDS_PER_SECOND / 30),
                        new PropertyTask(new PublicPropertyAccessor<bool>(this, "Selected"), true));
                }
                else
                {
                    // Requires the label sprite to be a Textfield with at least one child. Its
                    // visibility is saved here and restored after re-anchoring.
                    bool labelWasVisible = this.Textfield.GetChildAt(0).Visible;
                    TweenHelper.Tween(
                        this,
                        0.5f,
                        new FunctionTask(
                            delegate ()
                            {
                                // temporarily make the textfield invisible before we re-init the movieclip positions
                                this.Textfield.GetChildAt(0).Visible = false;
                            }),
                        new PropertyTask(new PublicPropertyAccessor<int>(check, "currentFrame" /* using direct setter will produce the wrong result */), 0),
                        new DelayTask(0.0f),
                        new FrameTask(TweenHelper.MILLISECONDS_PER_SECOND / 30),
                        new FunctionTask(
                            delegate ()
                            {
                                // The clip is re-anchored after jumping back to frame 0, and only
                                // then is the label shown again.
                                check.RefreshAnchorPosition();
                                this.Textfield.GetChildAt(0).Visible = labelWasVisible;
                            }),
                        new PropertyTask(new PublicPropertyAccessor<bool>(this, "Selected"), false));
                }
            }
        }
    }
}
