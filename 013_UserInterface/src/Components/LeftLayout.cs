/*
 * A SideLayout anchored left, content kept spacing in from that edge.
 */
using Ixtarex.Engine.UI.Layout;

namespace UserInterface.Components
{
    public class LeftLayout : SideLayout
    {
        public LeftLayout(float spacing) : base(HorizontalAnchor.Left, spacing)
        {
        }
    }
}
