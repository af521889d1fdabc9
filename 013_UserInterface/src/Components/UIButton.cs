using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Components
{
    /// <summary>
    /// The base of the game's buttons: an engine button whose clip comes from the UI movies.
    /// A tap reaches the subclass through OnTouchTap.
    /// </summary>
    public class UIButton : Button, IFastAccess
    {
        public UIButton()
        {
        }

        /// <summary>
        /// A button that a popup builds from its descriptor: the descriptor's id names it and its
        /// label id gives its text.
        /// </summary>
        public UIButton(UIButtonDescriptor descriptor)
        {
            this.Name = descriptor.ID;
            this.LabelID = descriptor.LabelID;
        }

        private System.DateTime touchesProcessedFrom;

        /// <summary>
        /// The button leaves taps unprocessed for the seconds given.
        /// </summary>
        public void DelayTouchProcessed(float seconds)
        {
            this.touchesProcessedFrom = System.DateTime.UtcNow.AddSeconds(seconds);
        }

        protected override void OnTap(object sender, TouchEventArgs touchEvent)
        {
            if (System.DateTime.UtcNow < this.touchesProcessedFrom)
            {
                return;
            }
            base.OnTap(sender, touchEvent);
            this.OnTouchTap(sender, touchEvent);
        }

        protected virtual void OnTouchTap(object sender, TouchEventArgs touchEvent)
        {
        }

        public void SetText(string text)
        {
            this.Text = text;
        }

        public virtual void SetFastValue(int token, int level, object value)
        {
            this.FastSetFallback(token, level, value);
        }
    }
}
