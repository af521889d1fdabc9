using Ixtarex.Engine;

namespace Game.Components.CampaignMap
{
    /// <summary>
    /// Where the camera brain places the map camera: its position, the world centre it looks at,
    /// its forward offset, roll and yaw.
    /// </summary>
    public class CameraBrainState
    {
        public Vector3 Position, WorldCentre, NominalOffset;
        public float Roll, Yaw;
    }
}
