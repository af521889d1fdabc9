/*
 * Lists rigid body types with implicit values: Dynamic 0, Kinematic 1, Static 2.
 */
namespace Ixtarex.Engine
{
    public enum RigidBodyType2D
    {
        Dynamic,
        Kinematic,
        Static,
    }
}
