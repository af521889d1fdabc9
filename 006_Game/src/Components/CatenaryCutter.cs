/*
 * Component carrying two settable fade-out times, an offset and a duration, readable only inside
 * itself.
 */
using Ixtarex.Aspects;

namespace Game.Components
{
    class CatenaryCutter : Ixtarex.Engine.Component
    {
        public Ixtarex.Engine.Time FadeOutOffsetTime { set; private get; }
        public Ixtarex.Engine.Time FadeOutTime { set; private get; }
    }
}
