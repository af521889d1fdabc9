using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Layout;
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
        /// The check clip's transition while it runs, and the frame it has reached.
        /// </summary>
        private Tween transition;
        private float checkFrame;

        /// <summary>
        /// Occurs when Checked.
        /// </summary>
        public event EventHandler CheckedChanged;

        /// <summary>
        /// Gets or sets a value indicating whether [checked].
        /// </summary>
        /// <value>
        /// <c>true</c> if [checked]; otherwise, <c>false</c>.
        /// </value>
        public bool Checked
        {
            get { return state; }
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

        /// <summary>
        /// True once the check clip has finished its transition to checked; false once it is back
        /// at its first frame.
        /// </summary>
        public bool Selected { get; private set; }

        public CheckBox()
        {
            AddedToStage += AddedToStageHandler;
            RemovedFromStage += RemovedFromStageHandler;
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
                // A transition still running on the check clip is killed before a new one starts.
                if (transition != null)
                {
                    transition.Kill();
                }

                if (state)
                {
                    // Checking plays the clip to its last frame over 0.5 seconds, frame by frame,
                    // then sets Selected to true.
                    transition = PlayCheck(check.TotalFrames, 0.5f, delegate (object param) { Selected = true; });
                }
                else
                {
                    // Requires the label sprite to be a Textfield. Its visibility is saved here and
                    // restored after re-anchoring.
                    bool labelWasVisible = this.Textfield.Visible;
                    // temporarily make the textfield invisible before we re-init the movieclip positions
                    this.Textfield.Visible = false;
                    // Unchecking jumps the clip back to frame 0 within one frame (1/30 second).
                    transition = PlayCheck(0, 1f / 30f, delegate (object param)
                    {
                        // The clip is re-anchored after jumping back to frame 0, and only then is
                        // the label shown again.
                        PositionSpriteToAnchor(check, HorizontalAnchor.Center, VerticalAnchor.Center);
                        this.Textfield.Visible = labelWasVisible;
                        Selected = false;
                    });
                }
            }
        }

        /// <summary>
        /// Plays the check clip from its current frame to the given one over the duration (each
        /// frame shown through GotoAndStop: setting the frame number alone shows nothing), then
        /// calls onComplete.
        /// </summary>
        private Tween PlayCheck(int frame, float duration, Action<object> onComplete)
        {
            checkFrame = check.CurrentFrame;
            Tween tween = new Tween(this, duration, new TweenProperties(new { checkFrame = (float)frame })
            {
                OnUpdate = delegate (object param) { check.GotoAndStop((int)checkFrame); },
                OnComplete = onComplete
            });
            tween.Play();
            return tween;
        }
    }
}
