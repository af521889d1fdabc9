/*
 * Registers a mesh component that adds no members to MeshComponent.
 */
using Ixtarex.Templates;
using Ixtarex.Util;
using Ixtarex.Aspects;

namespace Ixtarex.Engine
{
    [Component("Graphics/Geometry/Empty Mesh")]
    public class EmptyMeshComponent : MeshComponent, IFastAccess
    {
    }
}
