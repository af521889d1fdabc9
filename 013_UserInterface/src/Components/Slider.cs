using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using System;
using System.Runtime.CompilerServices;
using UserInterface.MovieClips;

namespace UserInterface.Components
{
    public class Slider : Control
    {
        public Sprite bg;

        public Sprite handle;

        private bool vertical;

        private float percent;

        /// <summary>
        /// Public delegate field, so any caller may replace or clear it; it is null until something
        /// is assigned.
        /// </summary>
        public Action<float> OnSliderPercentageChanged;

        /// <summary>
        /// No setter, so outside code can set a start value only through Init's startPercent.
        /// </summary>
        public float Percentage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return percent;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Slider()
        {
            RemovedFromStage += Slider_RemovedFromStage;
        }

        /// <summary>
        /// A slider off the stage takes no new drag; Init lets it take them again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Slider_RemovedFromStage(object sender, EventArgs e)
        {
            handle.TouchBegin -= Handle_TouchBegin;
        }

        /// <summary>
        /// If startPercent is left out, the slider starts at 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Init(bool vertical, float startPercent = 0f)
        {
            this.vertical = vertical;
            handle.TouchBegin -= Handle_TouchBegin;
            handle.TouchBegin += Handle_TouchBegin;
            MoveHandle(startPercent);
        }

        /// <summary>
        /// The handle follows the finger that went down on it, wherever it goes on the stage.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Handle_TouchBegin(object sender, TouchEventArgs touchEvent)
        {
            Stage.TouchMove += Handle_TouchMove;
            Stage.TouchEnd += Handle_TouchEnd;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Handle_TouchEnd(object sender, TouchEventArgs touchEvent)
        {
            var stage = (InteractiveObject)sender;
            stage.TouchMove -= Handle_TouchMove;
            stage.TouchEnd -= Handle_TouchEnd;
        }

        /// <summary>
        /// The handle's middle goes under the finger, kept within the background.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Handle_TouchMove(object sender, TouchEventArgs touchEvent)
        {
            Vector2 local = GlobalToLocal(touchEvent.GlobalPosition);
            float position = vertical ? local.y - bg.y - handle.Height / 2 : local.x - bg.x - handle.Width / 2;
            float track = vertical ? bg.Height - handle.Height : bg.Width - handle.Width;
            MoveHandle(track > 0 ? Math.Clamp(position / track, 0f, 1f) : 0f);
            OnSliderPercentageChanged?.Invoke(percent);
        }

        /// <summary>
        /// Places the handle at the percentage of its way along the background.
        /// </summary>
        private void MoveHandle(float percent)
        {
            this.percent = percent;
            if (vertical)
                handle.y = bg.y + percent * (bg.Height - handle.Height);
            else
                handle.x = bg.x + percent * (bg.Width - handle.Width);
        }
    }
}
