/*
 * Enumerates how a 2D force is applied; Force is 0 and Impulse is 1.
 */
namespace Ixtarex.Engine
{
    public enum ForceMode2D
    {
        Force,
        Impulse,
    }
}
