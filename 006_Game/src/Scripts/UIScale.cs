/*
 * Component exposing a write-only float scale; nothing in the class reads it.
 */
namespace Game.Scripts
{
    using Ixtarex.Aspects;
    using Ixtarex.Engine;

    [Component("Scripts/UIScale", false)]
    public class UIScale : Component
    {
        public float Scale { set; private get; }
    }
}
