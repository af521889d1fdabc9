/*
 * Holds the display container a glow belongs to, fixed at construction, along with a delay and a
 * duration that only this class can set.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface
{
    public class GlowEffect
    {
        public DisplayObjectContainer Parent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        public Time Delay { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        public Time Duration { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GlowEffect(DisplayObjectContainer parent)
        {
            // No null check is made, and Parent has no setter, so this value stays for the
            // object's whole lifetime.
            Parent = parent;
        }
    }
}
