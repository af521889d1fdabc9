/*
 * Composes the visible elements of one LabelTarget into a single transparent bitmap and hands it
 * back to the target as its texture. The constructor builds one displayer for each visible
 * LabelText, LabelMovieClip or LabelTile. It subscribes to each displayer's OnUpdated and to the
 * target's PropertyChanged, then draws once. Every redraw clears the bitmap, paints each element's
 * DisplayObject in list order and then calls SetTexture. A Rect change resizes the bitmap and
 * redraws. Dispose releases the displayers, the target subscription and the bitmap.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using Game.Labels;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Labels
{
    /// <summary>
    /// Class that manages a set of <see cref="LabelElementDisplayer"/> grouped for a given label holder.
    /// Refreshes a <see cref="BitmapData"/> object with the children labels' textures.
    /// </summary>
    public class Label : IDisposable
    {
        #region Fields
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly LabelTarget labelTarget;
        private readonly BitmapData bitmapData;
        /// <summary>
        /// Fixed when the constructor runs, so elements that are hidden at that time, or added
        /// later, never get a displayer here.
        /// </summary>
        private readonly List<LabelElementDisplayer> displayers;
        #endregion

        #region Properties

        /// <summary>
        /// Label holder that's being drawn.
        /// </summary>
        public LabelTarget LabelTarget
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get => labelTarget;
        }
        #endregion
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Label(LabelTarget labelTarget)
        {
            this.labelTarget = labelTarget;

            bitmapData = new BitmapData(labelTarget.Rect.Width, labelTarget.Rect.Height, true, 0);
            displayers = labelTarget.Labels.Where(element => element.Visible).Select((LabelElement element) =>
            {
                LabelElementDisplayer displayer;
                switch(element)
                {
                    case LabelText labelText:
                        displayer = new LabelTextDisplayer(labelText, this.labelTarget.Rect.Width, this.labelTarget.Rect.Height);
                        break;
                    case LabelMovieClip labelMovieClip:
                        displayer = new LabelMovieClipDisplayer(labelMovieClip);
                        break;
                    case LabelTile labelTile:
                        displayer = new LabelTileDisplayer(labelTile);
                        break;
                    // Element types other than the three handled ones yield null and are dropped
                    // by the Where that follows the Select.
                    default:
                        displayer = null;
                        break;
                }
                if(displayer != null)
                    displayer.OnUpdated += DisplayerUpdated;
                return displayer;

            }).Where(displayer => displayer != null).ToList();

            // Needed because displayers raise their first update inside their own constructors,
            // before the subscription above exists.
            UpdateTexture();
            
            labelTarget.PropertyChanged += LabelTargetPropertyChanged;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DisplayerUpdated(object sender, EventArgs args) => UpdateTexture();

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateTexture() => DispatchWorkItem.ExecuteImmediately(this, Update);

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LabelTargetPropertyChanged(Component sender, string propertyName)
        {
            // Any other property change on the target is ignored here; element changes arrive
            // through displayer updates instead.
            if(propertyName != nameof(LabelTarget.Rect)) return;

            bitmapData.Dispose();
            // The field is readonly, so the same BitmapData object is kept and only its inner
            // bitmap is replaced at the new size.
            bitmapData.InternalBitmapData = new BitmapData(labelTarget.Rect.Width, labelTarget.Rect.Height, true, 0);

            UpdateTexture();
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Update()
        {
            // Drops redraws that arrive after Dispose has released the bitmap.
            if(bitmapData == null || labelTarget == null || bitmapData.IsDisposed) // Object was invalidated
                return;

            // Clearing to fully transparent first keeps earlier frames from showing through where
            // elements moved or shrank.
            bitmapData.FillRect(new Rect(0, 0, labelTarget.Rect.Width, labelTarget.Rect.Height), 0);

            // Drawn in list order, so later elements paint over earlier ones.
            foreach (LabelElementDisplayer displayer in displayers)
                DrawElement(displayer.LabelElement.DisplayObject);

            labelTarget.SetTexture(bitmapData);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawElement(DisplayObject displayObject)
        {
            // Elements with no DisplayObject yet are skipped, so they do not stop the rest of the
            // redraw.
            if(displayObject == null) return;
            
            bitmapData.Draw(displayObject, displayObject.Matrix, displayObject.Transform.ColorTransform,
                displayObject.BlendMode, null, displayObject.Smoothing);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            if(displayers != null)
            {
                foreach (LabelElementDisplayer displayer in displayers)
                    displayer.Dispose();
                displayers.Clear();
            }

            if(labelTarget != null)
                labelTarget.PropertyChanged -= LabelTargetPropertyChanged;
            bitmapData?.Dispose();
        }
    }
}
