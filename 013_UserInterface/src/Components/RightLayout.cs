/*
 * A SideLayout anchored right, content kept spacing in from that edge.
 */
using Ixtarex.Engine.UI.Layout;

namespace UserInterface.Components
{
    public class RightLayout : SideLayout
    {
        public RightLayout(float spacing) : base(HorizontalAnchor.Right, spacing)
        {
        }
    }
}
