using Game.Online;

namespace Ixtarex.CaptainPlanet
{
    public partial class CaptainPlanet
    {
        /// <summary>
        /// The game server's connection changed: the CRM's requests are online only while it is.
        /// </summary>
        public void InitNonce(EasyOnlineComponent.EConnectionStatus status)
        {
            SetCRMOnlineStatus(status == EasyOnlineComponent.EConnectionStatus.ONLINE);
        }
    }
}
