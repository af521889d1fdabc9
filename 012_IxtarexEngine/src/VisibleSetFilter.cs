/*
 * Declares an empty component under the Graphics/Visibility/Filter path, with no state or behavior
 * of its own.
 */
namespace Ixtarex.Engine
{
    [Component("Graphics/Visibility/Filter", false)]
    public class VisibleSetFilter : Component
    {
    }
}
