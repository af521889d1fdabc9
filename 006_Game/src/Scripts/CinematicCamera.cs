/*
 * Takes target, position, rotation and field-of-view values, but every setter discards them and
 * none can be read back.
 */
using Ixtarex.Engine;

namespace Game.Scripts
{
    public class CinematicCamera
    {
        public Vector3 Target { set { } }
        public Vector3 WorldPosition { set { } }
        public Quaternion WorldRotation { set { } }
        public Vector3 WorldRotationEuler { set { } }

        public Angle FOV { set { } }
    }
}
