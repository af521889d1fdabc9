using System.Reactive.Subjects;
using System.Threading.Tasks;

namespace Game.Online
{
    /// <summary>
    /// The answer side of LevelFinishSender: the message it sends, and whether the server
    /// answered it.
    /// </summary>
    public partial class LevelFinishSender
    {
        public LevelFinishSender()
        {
            levelFinishAnswered = new Subject<bool>();
            LevelFinishAnswered = levelFinishAnswered;
        }

        private NetworkMessage CreateNetworkMessage(ENetworkMessageType type)
        {
            NetworkMessage msg = new NetworkMessage();
            msg.SetInternals(type.ToString(), (ushort)type, 0, 0, 0, 0, false, false);
            return msg;
        }

        /// <summary>
        /// Tells LevelFinishAnswered whether the server answered the finished level: false when
        /// the request failed, was cancelled or got no answer in time.
        /// </summary>
        private void ReceiveLevelFinishedDelayed(Task<NetworkMessage> request)
        {
            levelFinishAnswered.OnNext(request.Status == TaskStatus.RanToCompletion && request.Result != null);
        }
    }
}
