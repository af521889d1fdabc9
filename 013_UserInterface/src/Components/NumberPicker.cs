using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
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
            AddedToStage += NumberPicker_AddedToStage;
            RemovedFromStage += NumberPicker_RemovedFromStage;
        }

        /// <summary>
        /// Added- and removed-from-stage handlers come as a pair on the same control.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NumberPicker_AddedToStage(object sender, EventArgs e)
        {
            // The centre line's place at rest; the wheel turns by one number each time the lines
            // have moved by its height.
            defaultLineBounds = lineCenter.GetBounds(this);
            TouchBegin += NumberPicker_OnOpen;
            TouchBegin += NumberPicker_TouchBegin;
            Ticker.Instance.Tick += Instance_Tick;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NumberPicker_RemovedFromStage(object sender, EventArgs e)
        {
            TouchBegin -= NumberPicker_OnOpen;
            TouchBegin -= NumberPicker_TouchBegin;
            Ticker.Instance.Tick -= Instance_Tick;
        }

        /// <summary>
        /// When the caller leaves def out, it takes int.MinValue, so an explicit int.MinValue
        /// cannot be told apart from omission.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Init(int min, int max, int def = int.MinValue)
        {
            this.min = min;
            this.max = max;
            currentValue = def == int.MinValue ? min : Math.Clamp(def, min, max);
            RefreshValues();
        }

        /// <summary>
        /// The lines above and below the centre show while the wheel is touched or turning.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NumberPicker_OnOpen(object sender, TouchEventArgs touchEvent)
        {
            lineTop.visible = lineBottom.visible = true;
        }

        /// <summary>
        /// Each line shows its number (the one before the current, the current, the one after);
        /// a line past either end of the range shows none.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshValues()
        {
            var lines = new[] { lineTop, lineCenter, lineBottom };
            for (int index = 0; index < lines.Length; index++)
            {
                int value = currentValue - 1 + index;
                for (int child = 0; child < lines[index].NumChildren; child++)
                    if (lines[index].GetChildAt(child) is Textfield field)
                        field.Text = value >= min && value <= max ? value.ToString() : string.Empty;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NumberPicker_TouchBegin(object sender, TouchEventArgs touchEvent)
        {
            // The wheel follows the finger wherever it goes on the stage.
            inertia = 0;
            previousY = touchEvent.StageY;
            Stage.TouchMove += NumberPicker_TouchMove;
            Stage.TouchEnd += NumberPicker_TouchEnd;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NumberPicker_TouchMove(object sender, TouchEventArgs touchEvent)
        {
            MoveLines(touchEvent.StageY - previousY);
            previousY = touchEvent.StageY;
        }

        /// <summary>
        /// Moving the lines down turns the wheel back to smaller numbers, up to larger ones; the
        /// wheel stops at either end of the range.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MoveLines(float delta)
        {
            float offset = lineCenter.y - defaultLineBounds.y + delta;
            float lineHeight = defaultLineBounds.height;
            while (lineHeight > 0 && offset >= lineHeight && currentValue > min)
            {
                currentValue--;
                offset -= lineHeight;
            }
            while (lineHeight > 0 && offset <= -lineHeight && currentValue < max)
            {
                currentValue++;
                offset += lineHeight;
            }
            if ((currentValue == min && offset > 0) || (currentValue == max && offset < 0))
                offset = 0;
            float move = defaultLineBounds.y + offset - lineCenter.y;
            lineTop.y += move;
            lineCenter.y += move;
            lineBottom.y += move;
            RefreshValues();
        }

        /// <summary>
        /// The finger let go: the wheel turns on by the finger's last move, slowing down
        /// (Instance_Tick); a finger that had stopped closes it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NumberPicker_TouchEnd(object sender, TouchEventArgs touchEvent)
        {
            var stage = (InteractiveObject)sender;
            stage.TouchMove -= NumberPicker_TouchMove;
            stage.TouchEnd -= NumberPicker_TouchEnd;
            inertia = touchEvent.StageY - previousY;
            if (inertia == 0)
                NumberPicker_OnClose(this, touchEvent);
        }

        /// <summary>
        /// Each tick a turning wheel slows down; once it has all but stopped, its lines go back to
        /// rest on the number they show and the wheel closes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Instance_Tick(object sender, EventArgs e)
        {
            if (inertia == 0)
                return;
            MoveLines(inertia);
            inertia *= 0.9f;
            if (Math.Abs(inertia) < 0.5f)
            {
                inertia = 0;
                NumberPicker_OnClose(this, null);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NumberPicker_OnClose(object sender, TouchEventArgs touchEvent)
        {
            MoveLines(defaultLineBounds.y - lineCenter.y);
            lineTop.visible = lineBottom.visible = false;
        }
    }
}
