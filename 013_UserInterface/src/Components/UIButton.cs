using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Layout;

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

        /// <summary>
        /// The button's label text.
        /// </summary>
        public string textValue
        {
            get { return this.Label; }
            set { this.Label = value; }
        }

        /// <summary>
        /// How the button lays out its content horizontally; the layout works on this button.
        /// </summary>
        public HorizontalLayout horizontalLayout
        {
            get { return horizontalLayoutValue; }
            set
            {
                horizontalLayoutValue = value;
                if (value != null)
                {
                    value.Container = this;
                }
            }
        }

        private HorizontalLayout horizontalLayoutValue;

        /// <summary>
        /// The font size of the button's label field ("tfText").
        /// </summary>
        public int textSize
        {
            set
            {
                if (getChildByName("tfText") is Textfield label)
                {
                    label.FontSize = value;
                }
            }
        }

        /// <summary>
        /// Data the button carries for what it shows beside it (the options' tooltip).
        /// </summary>
        public object MixData { get; set; }

        /// <summary>
        /// Centres the label field ("tfText") across the button.
        /// </summary>
        public void relocateInCenter()
        {
            if (getChildByName("tfText") is Textfield label)
            {
                label.x = (this.width - label.width) / 2;
            }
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
