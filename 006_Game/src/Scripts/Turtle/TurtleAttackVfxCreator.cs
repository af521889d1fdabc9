/*
 * Holds the settings for a turtle attack effect, which are set from outside and read only inside.
 * Turtle calls CreateVfx on the OnFinishJump event, and each create method writes a debug log
 * entry.
 */
using Ixtarex.Engine;

namespace Game.Scripts.Turtle
{
    public class TurtleAttackVfxCreator
    {
        public GameObject TurtleGameObject { set; private get; }
        public string VfxTemplateName { set; private get; }
        public Vector3 VfxPositionOffset { set; private get; }
        public Ixtarex.Engine.Time VfxSpawnDelay { set; private get; }

        public void CreateVfx()
        {
            Ixtarex.Logs.Log.Debug("");
        }

        public void CreateVfxImmediately()
        {
            Ixtarex.Logs.Log.Debug("");
        }
    }
}
