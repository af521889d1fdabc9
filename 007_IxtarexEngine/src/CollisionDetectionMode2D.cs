/*
 * Enumerates the two collision detection choices; Discrete is 0 and Continuous is 1.
 */
namespace Ixtarex.Engine
{
    public enum CollisionDetectionMode2D
    {
        Discrete,
        Continuous,
    }
}
