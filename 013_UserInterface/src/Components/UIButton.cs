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
        /// A button on the given clip's place: it takes the clip's name and position.
        /// </summary>
        public UIButton(DisplayObject clip)
        {
            this.Name = clip.Name;
            this.x = clip.x;
            this.y = clip.y;
        }

        protected override void OnTap(object sender, TouchEventArgs touchEvent)
        {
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
