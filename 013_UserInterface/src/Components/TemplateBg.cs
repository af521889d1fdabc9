using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Ixtarex.Engine.UI.Animation;

namespace UserInterface.Components
{
    public class TemplateBg : Sprite
    {
        /// <summary>
        /// Backing store for gameObject, hidden from the debugger view.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private GameObject gameObjectValue;

        /// <summary>
        /// A private setter, so only TemplateBg itself can assign it.
        /// </summary>
        public GameObject gameObject
        {
            get { return gameObjectValue; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                gameObjectValue = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TemplateBg()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TemplateBg_AddedToStage(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Write-only: callers set the template name but cannot read it back.
        /// </summary>
        public string BgTemplateName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        /// <summary>
        /// Moves the background down by the room kept free at the top of the screen.
        /// </summary>
        public void ApplyOffset(float offset)
        {
            this.y += offset;
        }

        /// <summary>
        /// Shows the background: it fades in while it scales to the scale given (1 is its own
        /// size), over duration seconds; the task ends with the tween.
        /// </summary>
        public Task TaskShow(float scale, float duration)
        {
            this.Visible = true;
            return this.TaskTween(new { ScaleX = scale, ScaleY = scale, Alpha = 1f }, duration);
        }

        /// <summary>
        /// Hides the background: it fades out while it scales to the scale given, over duration
        /// seconds; the task ends with the tween.
        /// </summary>
        public Task TaskHide(float scale, float duration)
        {
            return this.TaskTween(new { ScaleX = scale, ScaleY = scale, Alpha = 0f }, duration);
        }

        private Task TaskTween(object toValues, float duration)
        {
            var completion = new TaskCompletionSource<bool>();
            Tween.To(this, duration, toValues).whenComplete(() => completion.TrySetResult(true));
            return completion.Task;
        }

        /// <summary>
        /// Writes the title into the background's title field (its child "textTitle"), when it
        /// has one.
        /// </summary>
        public void SetTitle(string title)
        {
            if (this.getChildByName("textTitle") is Ixtarex.Engine.UI.Flash.Text.Textfield titleField)
            {
                titleField.Text = title;
            }
        }

        public void SetSize(float width, float height)
        {
            this.Width = width;
            this.Height = height;
        }

        public void Scale(float scaleX, float scaleY)
        {
            this.ScaleX = scaleX;
            this.ScaleY = scaleY;
        }
    }
}
