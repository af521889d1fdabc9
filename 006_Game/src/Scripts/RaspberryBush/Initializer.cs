/*
 * Holds a RaspberryBush and a GameObject that outside code sets and only this class reads, next to
 * an Initialize step that takes level editor data.
 */
using Game.Components;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game.Scripts.RaspberryBush
{
    public class Initializer
    {
        public RaspberryBush LevelEditorDataTemplatable { set; private get; }

        public Ixtarex.Engine.GameObject LocalPositionTemplatable { set; private get; }

        public void Initialize(LevelEditorData levelEditorData)
        {

        }
    }
}
