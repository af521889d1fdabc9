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
                return default(float);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Slider()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Slider_RemovedFromStage(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// If startPercent is left out, the slider starts at 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Init(bool vertical, float startPercent = 0f)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Handle_TouchBegin(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Handle_TouchEnd(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Handle_TouchMove(object sender, TouchEventArgs touchEvent)
        {
        }
    }
}
