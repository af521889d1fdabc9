using Ixtarex.Engine.UI.Layout;

namespace UserInterface.Components
{
    /// <summary>
    /// A button's horizontal layout that keeps its content to one side, the given spacing in from
    /// that edge (LeftLayout, RightLayout).
    /// </summary>
    public class SideLayout : HorizontalLayout
    {
        protected SideLayout(HorizontalAnchor side, float spacing)
        {
            HAnchor = side;
            HSpacing = spacing;
        }
    }
}
