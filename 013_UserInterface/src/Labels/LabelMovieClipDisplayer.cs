/*
 * Creates a movie clip by name for a LabelMovieClip and places it at an anchor inside the parent
 * rect, with input turned off. It raises an update whenever any property of the element other than
 * Visible changes.
 */
using System.Drawing;
using System.Runtime.CompilerServices;
using Game.Labels;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Labels
{
    public class LabelMovieClipDisplayer : LabelElementDisplayer
    {
        private readonly LabelMovieClip labelMovieClip;
        private readonly MovieClip movieClip;

        public override LabelElement LabelElement
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get => labelMovieClip;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LabelMovieClipDisplayer(LabelMovieClip labelMovieClip)
        {
            this.labelMovieClip = labelMovieClip;

            movieClip = Game.Services.Game.MovieClipRegistry.CreateMovieClip(labelMovieClip.MovieClipName);
            var parentRect = labelMovieClip.ParentRect;
            // Anchors are fractions of the parent rect: X 10, width 200 and anchor 0.5 give 10 +
            // 100 = 110, truncated by the int cast.
            Point position = new Point((int) (parentRect.X + labelMovieClip.MovieAnchorX * parentRect.Width),
                                       (int) (parentRect.Y + labelMovieClip.MovieAnchorY * parentRect.Height));

            movieClip.mouseEnabled = false;
            movieClip.MouseChildren = false;
            movieClip.Visible = true;

            movieClip.x = position.X;
            movieClip.y = position.Y;

            
            // No handler is attached yet at this point, so the owning Label draws on its own after
            // construction.
            InvokeUpdated();
            
            labelMovieClip.PropertyChanged += LabelMovieClipPropertyChanged;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing) { }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LabelMovieClipPropertyChanged(Ixtarex.Engine.Component sender, string propertyName)
        {
            // Only notifies; the position computed in the constructor is not recalculated here.
            if(!string.Equals(propertyName, nameof(LabelMovieClip.Visible)))
                InvokeUpdated();
        }
    }
}
