#if !DISABLE_MODULE_ONLINE

using Ixtarex.Engine;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Game.Online {

    [Component("Online/Message Dispatcher")]
    public class MessageDispatcherComponent : Component
    {

        public GameSocket Socket { set; private get; }
        public delegate void MessageHandler(NetworkMessage msg);

        private class MessageEntry
        {
            public MessageHandler handler;
            public System.Type type;
            public bool makeSaveDirty;
            public bool cacheDuringLogin;
        }

        public DeferredAction OnMessagesRegistered = new DeferredAction();
        private Dictionary<ENetworkMessageType, MessageEntry> entries = new Dictionary<ENetworkMessageType, MessageEntry>();
        private Dictionary<string, MessageHandler> namedHandlers = new Dictionary<string, MessageHandler>();
        private Dictionary<int, (string First, int Second)> sessionLocations = new Dictionary<int, (string First, int Second)>();
        private Dictionary<int, string> sessionIds = new Dictionary<int, string>();

        private const int MAX_PROCESSED_MESSAGE_PER_FRAME = 5;

        public Queue<NetworkMessage> IncommingMessages {
            get;
            private set;
        }

        private Dictionary<uint, TaskCompletionSource<NetworkMessage>> rpcHooks = new Dictionary<uint, TaskCompletionSource<NetworkMessage>>();

        private List<NetworkMessage> cachedMessages = new List<NetworkMessage>();
        private TaskCompletionSource<bool> cachedMessageLock;
        private static uint messageCounter = 0;

        private bool Connected { get; set; }

        public Action<int> OnMessageReceived { get; set; }

        public Action OnMessageSent { get; set; }

        public MessageDispatcherComponent() {
            IncommingMessages = new Queue<NetworkMessage>();
        }

        public override void OnPostStart()
        {
            RegisterMessages();
        }

        private void NopMessageHandler(NetworkMessage msg) {
            //nop
        }

        private void InvalidMessageHandler(NetworkMessage msg) {
            Log.Error("Invalid msg received " + msg.Id+" User "+msg.OwnerId);
            
        }

        public override void OnUpdate()
        {
            int processed = 0;
            

            while(IncommingMessages.Count > 0 && processed < MAX_PROCESSED_MESSAGE_PER_FRAME) {
                NetworkMessage msg = IncommingMessages.Peek();
                ENetworkMessageType type = (ENetworkMessageType)msg.Id;
                Log.Debug("[TODO] Process message: " + type);
                MessageHandler named = null;
                MessageEntry entry = null;
                if((msg.Name == null || !namedHandlers.TryGetValue(msg.Name, out named)) && !entries.TryGetValue(type, out entry)) {
                    Log.Warning($"Unkown message received {type}");
                    break;
                }

                if(msg.RpcKey != 0) {
                    if(rpcHooks.ContainsKey(msg.RpcKey)) {
                        rpcHooks[msg.RpcKey].SetResult(msg);
                        rpcHooks.Remove(msg.RpcKey);
                        IncommingMessages.Dequeue();
                        msg.Dispose();
                        continue;
                    }else {
                        // An answer whose request already timed out: no hook will take it.
                        Log.Warning($"Unkown msg.RpcKey {msg.RpcKey}");
                        IncommingMessages.Dequeue();
                        msg.Dispose();
                        continue;
                    }
                }

                // A handler that throws is logged and its message taken off the queue like any other.
                try {
                    (named ?? entry.handler)(msg);
                } catch(Exception e) {
                    Log.Error("Handler of message " + (msg.Name ?? type.ToString()) + " failed: " + e);
                }

                IncommingMessages.Dequeue();
                msg.Dispose();
                processed++;
            }
        }

        public async void SendMessage(NetworkMessage msg) {
            
#if I2_CLIENT
            EasyOnlineComponent.EConnectionStatus connectionStatus = EasyOnlineComponent.Instance.connectionStatus;
            if(connectionStatus != EasyOnlineComponent.EConnectionStatus.CONNECTED && connectionStatus != EasyOnlineComponent.EConnectionStatus.CONNECTING) {
                if(!await EasyOnlineComponent.Instance.EnsureConnectedAsync()) {
                    Log.Error("Cannot connect to socket");
                    return;
                }
            }
#endif
            Socket.Send(msg);
            Connected = true;
            if(OnMessageSent != null) {
                OnMessageSent();
            }
        }

        private void CacheMessage(NetworkMessage msg) {
            if(cachedMessages != null) {
                cachedMessages.Add(msg);
            }
        }

        public async Task<NetworkMessage> SendMessageWaitResponse(NetworkMessage msg, int timeoutInMilis)
        {
#if I2_CLIENT
            EasyOnlineComponent.EConnectionStatus connectionStatus = EasyOnlineComponent.Instance.connectionStatus;
            if(connectionStatus != EasyOnlineComponent.EConnectionStatus.CONNECTED && connectionStatus != EasyOnlineComponent.EConnectionStatus.CONNECTING) {
                bool success = await EasyOnlineComponent.Instance.EnsureConnectedAsync();
                if(!success) {
                    Log.Error("Cannot connect to socket");
                    return null;
                }
            }
#endif
            TaskCompletionSource<NetworkMessage> tcs = new TaskCompletionSource<NetworkMessage>();

            Stopwatch time = Stopwatch.StartNew();

            var rpcIndex = ++messageCounter;
            msg.SetInternals(msg.Name, msg.Id, msg.Size, msg.Timestamp, msg.Index, rpcIndex, msg.MakeDirt, msg.CacheDuringLogin);
            rpcHooks.Add(rpcIndex, tcs);
            SendMessage(msg);

            Task timeoutTask = Task.Delay(timeoutInMilis);
            Task result = await Task.WhenAny(timeoutTask, tcs.Task);

            time.Stop();

#if I2_CLIENT && DEBUG_MESSAGE_RECEIVED
        if(time.ElapsedMilliseconds >= 1000) {
            Log.Warning(string.Format("{0} to server took {1}ms", ((NetworkMessageType)msg.Type).ToString(), time.ElapsedMilliseconds));
        } else {
            Log.Debug(string.Format("{0} to server took {1}ms", ((NetworkMessageType)msg.Type).ToString(), time.ElapsedMilliseconds));
        }
#endif

            rpcHooks.Remove(rpcIndex);
            if(result == tcs.Task) {
                return tcs.Task.Result;
            } else {
                return null;
            }
        }

        private async Task<bool> SendCachedMessageAsync(NetworkMessage msg, bool dirtCheck)
        {
            try {
                NetworkMessage response = await SendMessageWaitResponse(msg, 3 * 1000);
                return response != null;
            } catch(Exception e) {
                Log.Error("Cannot send cached message " + msg.Id + ": " + e.Message);
                return false;
            }
        }

        public void ClearCachedMessages()
        {
            if(cachedMessageLock != null) {
                cachedMessageLock.SetResult(true);
                cachedMessageLock = null;
            }
        }

        public async void SendCachedMessages(int lastProcessedMessage) {
            List<NetworkMessage> tempList = new List<NetworkMessage>();

            bool dirtCheck;
            foreach(NetworkMessage msg in cachedMessages) {
                ENetworkMessageType type = (ENetworkMessageType)msg.Id;

                if(entries.TryGetValue(type, out var entry)) {
                    dirtCheck = entry.makeSaveDirty;
                } else {
                    Log.Warning($"Message type {msg.Id} is not registered, cannot determine save dirty for this message");
                    dirtCheck = false;
                }

                bool successfullySent = await SendCachedMessageAsync(msg, dirtCheck);
                if(!successfullySent) {
                    break;
                }

                tempList.Add(msg);
            }

            foreach(NetworkMessage msg in tempList) {
                cachedMessages.Remove(msg);
            }
        }

        /// <summary>
        /// Registers the handler of a message the server sends by name; a later one replaces it.
        /// </summary>
        public void RegisterHandler(string name, MessageHandler handler) {
            namedHandlers[name] = handler;
        }

        /// <summary>
        /// Maps a session to a server host, keeping its port.
        /// </summary>
        public void MapSessionTo(int session, string host) {
            MapSessionTo(session, host, GetSessionLocation(session).Second);
        }

        public void MapSessionTo(int session, string host, int port) {
            sessionLocations[session] = (host, port);
        }

        /// <summary>
        /// The host and port a session is mapped to; no host and port 0 when it isn't mapped.
        /// </summary>
        public (string First, int Second) GetSessionLocation(int session) {
            return sessionLocations.TryGetValue(session, out var location) ? location : (null, 0);
        }

        /// <summary>
        /// Sets the id (the room) the session joins on the server.
        /// </summary>
        public void SetCurrentSessionId(int session, string sessionId) {
            sessionIds[session] = sessionId;
        }

        private void RegisterMessages() {
            entries[ENetworkMessageType.HESTIA_CONFIG_RESPONSE] = new MessageEntry() { handler = HestiaConfigMessageHandler, makeSaveDirty = false, type = typeof(MessageStringParam) };
        }



        private void HestiaConfigMessageHandler(NetworkMessage msg) {
#if I2_CLIENT
            MessageStringParam strMsg = (MessageStringParam)msg;
            
            async void OnNewConfigFromHestiaProcess(string newConfigUrl) {
                if (newConfigUrl == null) {
                    string log = $"[HestiaConfigMessageHandler]  {"Failed to get first new config"}";
                    Log.Error(log);
                    return;
                }
                JObject json = JObject.Parse(newConfigUrl);
                if (json["current_version"] == null) {
                    string log = $"[HestiaConfigMessageHandler] {"New Config Parsing Failed"}\n{"Key current_version is missing"}";
                    Log.Error(log);
                    return;
                }

                if (json["current_url"] == null) {
                    string log = $"[HestiaConfigMessageHandler] {"New Config Parsing Failed"}\n{"Key current_url is missing"}";
                    Log.Error(log);
                    return;
                }
                
                var versionNumber = int.Parse(json["current_version"].ToString());
                var configUrl =  json["current_url"].ToString();
               
                string url = configUrl;


                System.Net.Http.HttpClient client = ApplicationWebClientComponent.CreateApplicationWebClient();
                var result = await UnityWebRequestWrapper.GetUnityData(url, client);
                string responseStr = result.Result;
                if(result.Success)
                {
                    EasyOnlineComponent.Instance.RetrievePlayerState(responseStr, true);

                    var player = CurrentPlayer.Instance;
                    if (player != null) {
                        if (player.CachedConfigVersion == 0) {
                            Log.Debug("Cached Config Version is 0, this is a new player");
                            player.CachedConfigVersion = EasyOnlineComponent.Instance.dataOnline.config_version;
                        }
                        player.ConfigVersion = versionNumber;
                        
                        Log.Debug(("config_version", player.ConfigVersion));
                    }
                }
                
                Log.Debug($" DataOnlineComponent.configUrl : {configUrl}");
                Log.Debug($"version number : {versionNumber}");
            }
            
            void OnNewConfigFromHestiaError(string code, string error) {
                string log = $"[HestiaConfigMessageHandler]  {"Onlineak New Config Hestia Error:"}\n{"name:"+code+"   Text:"+error}";
                Log.Error(log);
            }

            NetworkRequestWrapper.RequestNewConfig(strMsg.Value, OnNewConfigFromHestiaProcess, OnNewConfigFromHestiaError);
#endif
        }
    }
}
#endif
