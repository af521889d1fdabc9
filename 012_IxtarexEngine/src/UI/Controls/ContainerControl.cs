using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Layout;

namespace Ixtarex.Engine.UI.Controls
{
    public class ContainerControl : Control, ILayoutContainer, Aspects.IFastAccess
    {

        private ILayout layout;

        [System.ComponentModel.Category("Layout")]
        public virtual ILayout Layout
        {
            get
            {
                return layout;
            }
            set
            {
                layout = value;
                if (layout != null)
                    layout.Container = this;
            }
        }

        private static Dictionary<Aspects.FastTokenKey, int> __FastAccessMap;

        protected IEnumerable<Control> Controls
        {
            get
            {
                // Walks the whole subtree, not just direct children, and keeps only Control
                // instances, so nested controls at any depth are included.
                return this.Flatten(child => child.Children)
                    .Where(child => child is Control)
                    .Cast<Control>();
            }
        }

        public ContainerControl() : base()
        {
            ChildAdded += OnDisplayListChange;
        }

        /// <summary>
        /// A child added to the container is placed by its layout with the others.
        /// </summary>
        private void OnDisplayListChange(DisplayObjectContainer sender, DisplayListEventArgs eventArgs)
        {
            (layout as UILayout)?.UpdateLayout();
        }

        /// <summary>
        /// The container anchors itself, then its layout places its children.
        /// </summary>
        public override void UpdateLayout()
        {
            base.UpdateLayout();
            (layout as UILayout)?.UpdateLayout();
        }

        protected virtual void AddScriptToFrames()
        {
            // Registers OnFirstFrame as the script for frame 0, so it runs once the clip reaches
            // its first frame.
            this.AddFrameScript(0, OnFirstFrame);
        }

        /// <summary>
        /// The script of the first frame: the controls are in place, so the container lays itself
        /// out.
        /// </summary>
        protected virtual void OnFirstFrame()
        {
            UpdateLayout();
        }

        protected virtual void AnimShow(MovieClip movie)
        {

        }

        protected virtual void AnimShowEnd(MovieClip movie)
        {

        }

        protected virtual void AnimHide(MovieClip movie)
        {

        }

        protected virtual void AnimHideEnd(MovieClip movie)
        {

        }

        void Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
            Aspects.FastAccess.SetFastValue<ContainerControl>(__FastAccessMap, this, token, level, value);
        }

        /// <summary>
        /// Runs the show transition on this container's movie: AnimShow starts it and AnimShowEnd
        /// ends it, at once for a container with no animation of its own. The hide transition
        /// runs the same way.
        /// </summary>
        protected void RunAnimTransitionShow()
        {
            AnimShow(this);
            AnimShowEnd(this);
        }

        protected void RunAnimTransitionHide()
        {
            AnimHide(this);
            AnimHideEnd(this);
        }
    }
}
