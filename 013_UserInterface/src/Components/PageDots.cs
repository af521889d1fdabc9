/*
 * Builds a row of page dots from one white circle drawn once into a single BitmapData, which every
 * dot's Bitmap shares. Each dot is a child named PageDot_ plus its index, and ShowDot finds it
 * again by that name whenever its look changes. SetSelectedDot dims the old dot before it
 * highlights the new one. The shared bitmap data is disposed when the control leaves the stage.
 */
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using System;
using System.Runtime.CompilerServices;

namespace UserInterface.Components
{
    public class PageDots : Control
    {
        /// <summary>
        /// Static, so every PageDots shares one value; each constructor sets it to 40, twice
        /// DotRadius.
        /// </summary>
        public static int DotSize;

        private const float DisabledAlpha = 0.55f;

        private const float DisabledScale = 0.75f;

        private const int DotRadius = 20;

        private const string DotNamePrefix = "PageDot_";

        /// <summary>
        /// The dot SetSelectedDot dims before it highlights the next one.
        /// </summary>
        private int CurrentDotIndex;

        private BitmapData bmpData;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PageDots(int NumberOfDots, int CurrentDotIndex = 0)
        {
            // One dot, drawn once, is the image of every dot; the dots stand in a row, a dot's
            // size apart.
            var dot = new Sprite();
            dot.Graphics.BeginFill(0xFFFFFF);
            dot.Graphics.DrawCircle(DotRadius, DotRadius, DotRadius);
            dot.Graphics.EndFill();
            DotSize = DotRadius * 2;
            bmpData = new BitmapData(DotSize, DotSize);
            bmpData.Draw(dot);
            for (int index = 0; index < NumberOfDots; index++)
            {
                AddChild(new Bitmap(bmpData) { Name = DotNamePrefix + index });
                // The selected look is given during the loop, so only an index below NumberOfDots
                // gets a highlighted dot.
                ShowDot(index, index == CurrentDotIndex);
            }
            this.CurrentDotIndex = CurrentDotIndex;
            RemovedFromStage += PageDots_RemovedFromStage;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetSelectedDot(int NextDotIndex)
        {
            // The old dot is dimmed first, so passing the current index again leaves that dot
            // selected.
            ShowDot(CurrentDotIndex, false);
            ShowDot(NextDotIndex, true);
            CurrentDotIndex = NextDotIndex;
        }

        /// <summary>
        /// The selected dot is whole; the others are fainter and smaller, about the same centre.
        /// </summary>
        private void ShowDot(int index, bool selected)
        {
            var dot = GetChildByName(DotNamePrefix + index);
            float scale = selected ? 1f : DisabledScale;
            dot.alpha = selected ? 1f : DisabledAlpha;
            dot.ScaleX = dot.ScaleY = scale;
            // The dots are 2 * DotSize = 80 apart. The (1 - scale) term keeps a shrunk dot on its
            // centre: unselected dot 1 at scale 0.75 gets x = 80 + 20 * 0.25 = 85 and width 30, so
            // its centre is at 100, as for a full-size dot.
            dot.x = index * DotSize * 2 + DotRadius * (1 - scale);
            dot.y = DotRadius * (1 - scale);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PageDots_RemovedFromStage(object sender, EventArgs e)
        {
            // Runs each time the control leaves the stage.
            bmpData.Dispose();
        }
    }
}
