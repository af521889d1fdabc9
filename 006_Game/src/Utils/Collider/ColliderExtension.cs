/*
 * A static class for collider helpers that declares no members.
 */
using Ixtarex.Engine;
using Game.Scripts;

using VxColor = Ixtarex.Engine.Color;
namespace Game.Utils.Collider
{
    public static class ColliderExtension
    {
    }
}
