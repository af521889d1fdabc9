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
    /// <summary>
    /// Drag-to-pick wheel over an integer range from min to max, drawn with three line clips.
    /// </summary>
    public class NumberPicker : Control
    {
        public MovieClip lineTop;

        public MovieClip lineCenter;

        public MovieClip lineBottom;

        private int min;

        private int max;

        private int currentValue;

        /// <summary>
        /// Y position from the previous touch event; MoveLines takes a delta rather than an
        /// absolute position.
        /// </summary>
        private float previousY;

        private Rectangle defaultLineBounds;

        private float inertia;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NumberPicker()
        {
        }

        /// <summary>
        /// Added- and removed-from-stage handlers come as a pair on the same control.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NumberPicker_AddedToStage(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NumberPicker_RemovedFromStage(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// When the caller leaves def out, it takes int.MinValue, so an explicit int.MinValue
        /// cannot be told apart from omission.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Init(int min, int max, int def = int.MinValue)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NumberPicker_OnOpen(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshValues()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NumberPicker_TouchBegin(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NumberPicker_TouchMove(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MoveLines(float delta)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NumberPicker_TouchEnd(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Instance_Tick(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NumberPicker_OnClose(object sender, TouchEventArgs touchEvent)
        {
        }
    }
}
