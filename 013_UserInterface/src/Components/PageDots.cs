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
        /// Static, so one value is shared by every PageDots instance.
        /// </summary>
        public static int DotSize;

        /// <summary>
        /// Unselected dots are drawn at 55% opacity and 75% size, giving a radius of 15 instead of
        /// 20.
        /// </summary>
        private const float DisabledAlpha = 0.55f;

        private const float DisabledScale = 0.75f;

        private const int DotRadius = 20;

        private const string DotNamePrefix = "PageDot_";

        private int CurrentDotIndex;

        private BitmapData bmpData;

        /// <summary>
        /// The parameter CurrentDotIndex hides the field of the same name, so inside the
        /// constructor the bare name means the parameter.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PageDots(int NumberOfDots, int CurrentDotIndex = 0)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetSelectedDot(int NextDotIndex)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PageDots_RemovedFromStage(object sender, EventArgs e)
        {
        }
    }
}
