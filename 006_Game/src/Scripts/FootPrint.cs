/*
 * Declares an internal component type with no fields or behavior.
 */
namespace Game.Scripts
{
    using Ixtarex.Engine;

    internal class FootPrint : Component
    {
    }
}
