/*
 * Recomputes the object's visible-set box on every update by applying the configured
 * VisibilityMode to it. When Freeze is on, the box is thawed just around that call and frozen
 * again afterward.
 */
namespace Ixtarex.Engine
{
    [Component("Graphics/Visibility/Detector", false)]
    public class VisibleSetDetector : Component
    {
        private bool freeze;
        private bool showViewBox;
        private VisibilityMode mode;

        public bool Freeze { set => freeze = value; }
        public VisibilityMode Mode { set => mode = value; }

        public override void OnUpdate()
        {
            var box = GameObject.UseComponent<VisibleSetBox>();

            if(freeze)
                box.Frozen = false;

            mode.ApplySingle(GameObject);

            if(freeze)
                box.Frozen = true;
        }

        public override void OnEditorUpdate()
        {
            var box = GameObject.UseComponent<VisibleSetBox>();

            // In the editor, showing the view box also thaws the box; it is frozen again only when freeze is on.
            if(freeze || showViewBox)
                box.Frozen = false;

            mode.ApplySingle(GameObject);

            if(freeze)
                box.Frozen = true;
        }

        public bool ShowViewBox { set => showViewBox = value; }

    }
}
