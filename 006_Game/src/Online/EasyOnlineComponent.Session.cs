using Ixtarex.Engine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Game.Components;
using Newtonsoft.Json.Linq;

namespace Game.Online
{
    /// <summary>
    /// The session side of the online component: the sessions that share the game socket, sending
    /// and requests on them, the connect and reconnect rules, and the profile properties the
    /// component sets for the server.
    /// </summary>
    public partial class EasyOnlineComponent
    {
        /// <summary>
        /// The message the server sends to keep the session alive; it is answered with itself.
        /// </summary>
        private const string keepaliveRequest = "keepalive";

        /// <summary>
        /// One-shot timer of the next event fetch; ScheduleGetEvent sets its interval.
        /// </summary>
        private readonly System.Timers.Timer getEvent = new System.Timers.Timer();

        /// <summary>
        /// The save the server last sent as JSON; null uses the local save.
        /// </summary>
        private string remotePlayerSaveJson;

        private double timeUntilNextNotificationDays;

        private readonly Dictionary<string, Task> postedTasks = new Dictionary<string, Task>();

        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public static EasyOnlineComponent Instance => Find.First<EasyOnlineComponent>();

        /// <summary>
        /// The session that level and account messages travel on.
        /// </summary>
        public int LevelId { get; } = 0;

        public string SessionId { get; private set; }

        public bool Connected { get; private set; }

        public bool Connecting => connecting;

        /// <summary>
        /// The moment, in Unix milliseconds, until which the last time token is valid; 0 asks
        /// for a new one.
        /// </summary>
        public long TimeToken { get; set; }

        /// <summary>
        /// The end of a session of type T: the game socket the sessions share, or this component,
        /// which sends on them.
        /// </summary>
        public T Session<T>() where T : class => this as T ?? socket as T;

        /// <summary>
        /// Adds a component to this component's game object and returns it.
        /// </summary>
        public T Add<T>(T component) where T : Component
        {
            GameObject.AddComponent(component);
            return component;
        }

        private void initProperties()
        {
            getEvent.Elapsed += getEvent_Elapsed;
            DesyncMessages = new List<DesyncMsg>();
            KnownCredentials = new List<string>();
            PandoraUrl = PlatformManager.PandoraUrl;
        }

        /// <summary>
        /// Remembers a federation login the session may log in with.
        /// </summary>
        private void newFederationFound(string login, string password)
        {
            if (!string.IsNullOrEmpty(login) && !KnownCredentials.Contains(login))
                KnownCredentials.Add(login);
            Environment.Instance.FederationLogin = login;
            Environment.Instance.FederationPassword = password;
        }

        /// <summary>
        /// A new session id: the key followed by a counter that wraps after maxSessionIDCount.
        /// </summary>
        private string GenerateSessionID(string key)
        {
            sessionID = (sessionID + 1) % maxSessionIDCount;
            return key + sessionID;
        }

        /// <summary>
        /// The Sec-WebSocket-Key of the handshake: 16 random bytes in base64 (RFC 6455).
        /// </summary>
        private static string GetHttpSecKey()
        {
            return Convert.ToBase64String(RandomNumberGenerator.GetBytes(16));
        }

        /// <summary>
        /// Sets a property of the player's online profile; the server reads it at the next sync.
        /// </summary>
        private void setProperty(string key, object value, string credential, EasyOnline.ECredentialType credentialType, Action<bool> done)
        {
            properties[key] = value;
            EasyOnline.Instance.SetProperty(key, value, credentialType, EasyOnline.EEncodingType.ET_NULL);
            done?.Invoke(true);
        }

        private void setProperty(string key, object value, EasyOnline.ECredentialType credentialType, EasyOnline.EEncodingType encodingType, Action<bool> done)
        {
            properties[key] = value;
            EasyOnline.Instance.SetProperty(key, value, credentialType, encodingType);
            done?.Invoke(true);
        }

        public void SetProperty(string key, object value)
        {
            setProperty(key, value, null, EasyOnline.ECredentialType.CT_KEEP, null);
        }

        /// <summary>
        /// Connects the sessions' socket to the server the level session is mapped to. Forced
        /// offline, only a forced connect goes on. Without a connection the component goes
        /// offline and tries again after the timeout.
        /// </summary>
        public async void Connect(bool forced = false)
        {
            if (ForceOffline && !forced)
                return;
            if (connecting && !forced)
                return;
            enableConnection = true;
            connecting = true;
            lastConnectionAttempt = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            ConnectionStatus = EConnectionStatus.CONNECTING;
            connectedTask = new TaskCompletionSource<bool>();
            socket.enableConnection = true;
            var location = dispatcher.GetSessionLocation(LevelId);
            Connected = await socket.ConnectAsync(location.First, location.Second);
            if (!Connected)
            {
                LastConnectionError = "no connection to " + (location.First ?? "the game server");
                Disconnect(reconnect: true);
            }
        }

        /// <summary>
        /// Hands the messages the server sent in full to the dispatcher, which handles them. A
        /// malformed one drops the connection, which is tried again after the timeout.
        /// </summary>
        public override void OnUpdate()
        {
            try
            {
                NetworkMessage msg;
                while (socket != null && (msg = socket.Receive()) != null)
                    dispatcher.IncommingMessages.Enqueue(msg);
            }
            catch (Exception e)
            {
                Ixtarex.Logs.Log.Warning("Game server connection dropped: " + e.Message);
                Disconnect(reconnect: true);
            }
        }

        public void EasyConnect(bool forced = false)
        {
            Connect(forced);
        }

        /// <summary>
        /// Fetches the events: the server sends them after login, so a dropped connection that
        /// is still enabled connects again.
        /// </summary>
        private void GetEventList()
        {
            if (!enableConnection || ForceOffline)
                return;
            if (ConnectionStatus == EConnectionStatus.OFFLINE)
                Connect();
        }

        /// <summary>
        /// Whether a forced local save replaced the given one; nothing in the game asks for a
        /// forced local save, so the given save stays.
        /// </summary>
        private Task<bool> loadPlayerSaveAndTryApplyIfForceLocal(PlayerSave save)
        {
            return Task.FromResult(false);
        }

        /// <summary>
        /// Sends on the level session and gives the server's answer; null offline or when none
        /// came within the timeout.
        /// </summary>
        public Task<NetworkMessage> Send(NetworkMessage msg)
        {
            GameSocket sessionSocket = SessionSocket(LevelId);
            if (sessionSocket == null || !sessionSocket.Connected || !sessionSocket.enableConnection)
                return Task.FromResult<NetworkMessage>(null);
            dispatcher.Socket = sessionSocket;
            return dispatcher.SendMessageWaitResponse(msg, timeout);
        }

        /// <summary>
        /// Sends on the given session's socket; offline the message is dropped.
        /// </summary>
        public void Send(int sessionId, NetworkMessage msg)
        {
            GameSocket sessionSocket = SessionSocket(sessionId);
            if (sessionSocket == null || !sessionSocket.Connected || !sessionSocket.enableConnection)
            {
                Ixtarex.Logs.Log.Debug("Offline, not sent: " + msg.Name);
                return;
            }
            dispatcher.Socket = sessionSocket;
            dispatcher.SendMessage(msg);
        }

        /// <summary>
        /// Sends a reply to the server on the level session.
        /// </summary>
        public void Return(NetworkMessage msg)
        {
            Send(LevelId, msg);
        }

        public Task<NetworkMessage> Request<TComponent>(string name, NetworkMessage msg) where TComponent : class
        {
            return Request<TComponent, NetworkMessage>(name, msg);
        }

        /// <summary>
        /// Sends a request on the level session and waits for its answer; a request offline or
        /// unanswered within the timeout fails.
        /// </summary>
        public async Task<TResponse> Request<TComponent, TResponse>(string name, NetworkMessage msg, string taskName = null) where TComponent : class where TResponse : NetworkMessage
        {
            GameSocket sessionSocket = SessionSocket(LevelId);
            if (sessionSocket == null || !sessionSocket.Connected || !sessionSocket.enableConnection)
                throw new InvalidOperationException(name + ": offline");
            dispatcher.Socket = sessionSocket;
            NetworkMessage response = await dispatcher.SendMessageWaitResponse(msg, timeout);
            if (response == null)
                throw new TimeoutException(name + ": no answer within " + timeout + " ms");
            return (TResponse)response;
        }

        /// <summary>
        /// Asks the server for the account's status. The task ends with true once it answered;
        /// response then holds its "account" object, absent while the player has no account.
        /// </summary>
        public Task<bool> Account_Status(out JObject response)
        {
            JObject status = new JObject();
            response = status;
            return AccountStatusAsync(status);
        }

        private async Task<bool> AccountStatusAsync(JObject status)
        {
            try
            {
                NetworkMessage answer = await Request<EasyOnlineComponent, NetworkMessage>("account_status", new NetworkMessage("account_status"));
                if (answer.GetParam("account") is JObject account)
                    status["account"] = account;
                return true;
            }
            catch (Exception e)
            {
                Ixtarex.Logs.Log.Debug("account_status: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Registers a handler of the named server message.
        /// </summary>
        public void RegisterHandler(string name, MessageDispatcherComponent.MessageHandler handler)
        {
            dispatcher.RegisterHandler(name, handler);
        }

        /// <summary>
        /// Runs a task with the component of type T unless one of the same name is still running
        /// and not to be replaced; its failure is logged, or thrown when asked.
        /// </summary>
        public async void PostTask<T>(string name, Func<Component, Task> task, bool replace, bool throwOnError) where T : class
        {
            if (!replace && postedTasks.TryGetValue(name, out Task running) && !running.IsCompleted)
                return;
            Task posted = task(GetComponent<T>() as Component);
            postedTasks[name] = posted;
            try
            {
                await posted;
            }
            catch (Exception e)
            {
                Ixtarex.Logs.Log.Warning(name + " failed: " + e.Message);
                if (throwOnError)
                    throw;
            }
        }

        private GameSocket SessionSocket(int sessionId)
        {
            return GameObject?.GetComponents<Session<GameSocket>>().FirstOrDefault(s => s.Id == sessionId)?.Connection;
        }
    }
}
