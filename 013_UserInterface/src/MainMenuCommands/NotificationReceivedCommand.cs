using Ixtarex.CaptainPlanet;
using Game;

namespace UserInterface.MainMenuCommands
{
    /// <summary>
    /// Class that handles the received notificiations
    /// </summary>
    public class NotificationReceivedCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:UserInterface.MainMenuCommands.NotificationReceivedCommand"/> class.
        /// </summary>
        public NotificationReceivedCommand()
        {
        }
    }
}
