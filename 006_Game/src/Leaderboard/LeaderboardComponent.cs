namespace Game.Leaderboard
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using Game.Online;
    using Game.SaveData;
    using Game.Scripts;
    using Game.SocialEvents;
    using Ixtarex.Aspects;
    using Ixtarex.Engine;
    using Ixtarex.Engine.UI.Diagnostics;
    using Ixtarex.Util;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Manages the leaderboard.
    /// </summary>
    [ComponentSystem]
    public class LeaderboardComponent : ComponentSystem, IFastAccess
    {
        /// <summary>
        /// Using a property because the debug will re-write the held field.
        /// Whereas a prop will be fresher on every read.
        /// </summary>
        [Debug("Debug")] public static bool LeaderboardQuerySound { set; private get; }

        /// <summary>
        /// Gets the event reactor.
        /// </summary>
        [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1600:ElementsMustBeDocumented", Justification = "This is an event reactor")]
        public EventReactor EventReactor { get; } = new EventReactor();

        private LeaderboardSaveData cacheData;
        private DateTimeOffset lastQueryTime;
        private Game.Components.TimeManager timeManager;
        private Game.DataTables.ConfigDataTable configDataTable;
        private SEMComponent sem;
        private EasyOnlineComponent easyOnline;
        private IDisposable scoreChange;
        private IDisposable socialStateChange;
        private Dictionary<string, Queue<IDisposable>> serverAckConnections;
        private string followedLeaderboardName;

        /// <summary>
        /// Attaches to parent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStart()
        {
            base.OnStart();
        }

        /// <summary>
        /// Stops.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStop()
        {
            this.EventReactor.Dispose();
        }

        /// <summary>
        /// Uses the NetWork message data to process received messages with leaderboard updates.
        /// </summary>
        /// <param name="msg">The message the network manager has received, with the relevant data in.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnLeaderboardRefreshed(NetworkMessage msg)
        {
            msg.LogToConsole();
            // The message must carry a LeaderboardData entry. It is cached under the name of the
            // followed leaderboard.
            var serverResponse = (LeaderboardData)msg[MessageKeys.LeaderboardData].ToObject(typeof(LeaderboardData));
            var id = this.followedLeaderboardName ?? serverResponse.ClientData.Id;
            this.SetLeaderboard(id, serverResponse);
        }

        /// <summary>
        /// Cache management for the server leaderboard data loaded in the game.
        /// </summary>
        /// <param name="name">The name of the cached leaderboard data.</param>
        /// <param name="leaderboard">The new leaderboard data to both replace and cache.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetLeaderboard(string name, LeaderboardData leaderboard)
        {
            // The indexer adds or replaces the whole entry. No merge takes place, so a client
            // score cached earlier is overwritten by the new data.
            this.cacheData.LeaderboardsById[name] = leaderboard;
        }

        /// <summary>
        /// Follows the score and state changes of the leaderboard of the given social event.
        /// </summary>
        /// <param name="socialEvent">The social event whose leaderboard is followed.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateSocialEvent(SocialEvent socialEvent)
        {
            // Earlier subscriptions are disposed first so that only one social event's leaderboard
            // is followed at a time. They are null on the first call.
            this.scoreChange?.Dispose();
            this.socialStateChange?.Dispose();

            // When the portal is null, both earlier subscriptions are already disposed, so nothing
            // is followed until the next call.
            var yieldPortal = socialEvent.Local.portal;

            if (yieldPortal != null)
            {
                // This name is captured once and serves both as the cache key and as the id sent
                // in the live request.
                var leaderboardName = yieldPortal.getLeaderBoardName();
                this.followedLeaderboardName = leaderboardName;

                this.scoreChange = this.EventReactor.React<LocalUserPlayerMatchScoreChanged>(x =>
                {
                    x.ExecuteOnlyOnce = true;

                    // The score is applied only to a leaderboard that is already cached. A score
                    // change that arrives before any data for this name is dropped, not queued.
                    if (this.cacheData.LeaderboardsById.TryGetValue(leaderboardName, out var leaderboard))
                    {
                        leaderboard.CacheClientScore(yieldPortal.getPlayerScore());
                    }
                });

                // The order is read once here, so every later request sends this value.
                var leaderboardOrder = yieldPortal.getLeaderBoardOrder();

                // Client will query leaderboard data immediately once the leaderboard is set up
                this.socialStateChange = this.EventReactor.React<SocialEvent.SocialStateChanged>(_ =>
                {
                    // Any state other than ACTIVE closes the socket.
                    if (socialEvent.currentState == TournamentState.ACTIVE)
                    {
                        this.easyOnline.StartWebSocketCommunication(status =>
                        {
                            // Only SocketOpened sends the request, so a fresh request goes out
                            // each time the socket opens. Other statuses are ignored.
                            switch (status)
                            {
                                case EasyOnlineComponent.EConnectionStatus.SocketOpened:
                                    var liveRequest = new JObject
                                    {
                                        { MessageKeys.LeaderboardId, leaderboardName },
                                        { MessageKeys.LeaderboardOrder, leaderboardOrder }
                                    };

                                    this.easyOnline.Send(MessageKeys.from(ServerEventType.ClientGetLiveLeaderboard), liveRequest, response =>
                                    {
                                        var serverResponse = (LeaderboardData)response[MessageKeys.LeaderboardData].ToObject(typeof(LeaderboardData));
                                        // The response is stored under the requested name, as
                                        // OnLeaderboardRefreshed also does.
                                        this.SetLeaderboard(leaderboardName, serverResponse);
                                    });
                                    break;
                            }
                        });
                    }
                    else
                    {
                        this.easyOnline.CloseWebSocket();
                    }
                });

                // Returning here keeps the diagnostic line for the missing-portal case only.
                return;
            }

            System.Diagnostics.Debug.WriteLine($"Could not have a yield portal to {this.GetType()}");
        }
    }
}
