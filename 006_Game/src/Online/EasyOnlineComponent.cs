/*
 * Runs the game's online connection. It owns the HTTP client, one GameSocket shared by four
 * sessions, and the handlers that OnStart registers on the message dispatcher for login status,
 * events, time tokens, desyncs, restarts, the online-switch handshake and level start and end.
 * Connection state moves through ConnectionStatus: Disconnect sets OFFLINE, a login reply sets
 * STANDBY or CONFLICT, and the events list sets ONLINE. CONFLICT or OFFLINE block later login and
 * events updates, except for a login that replays a pending conflict question. Time-token replies
 * set ServerTimeOffset, which ServerTime adds to local UTC milliseconds. Static Debug-tagged
 * commands reach the component through Find.First and drive these same paths.
 */
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Logs;
using Ixtarex.Templates;
using System;
using System.IO;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Collections.Generic;
using Game.Items;
using System.Diagnostics;
using Ixtarex.Engine.UI;
using Game.Tracking;
using Ixtarex.Engine.UI.Diagnostics;
using Newtonsoft.Json.Linq;
using Ixtarex.CaptainPlanet;
using Game.Components;
using System.Runtime.CompilerServices;
using CategoryAttribute = System.ComponentModel.CategoryAttribute;
using Debug = System.Diagnostics.Debug;
using Game.Levels;
using Ixtarex.Engine.UI.Utils;
using UserInterface.Screens;

namespace Game.Online
{
    [Component("Online/Easy Online", false)]
    public partial class EasyOnlineComponent : Component
    {
        static readonly string federationApiVersion = "3.11";
        /// <summary>
        /// The one GameSocket that OnStart creates and shares among four sessions.
        /// ReadyToOnlineSwitch, Disconnect and ApplyHestiaConfig's session socket turn its
        /// enableConnection on and off.
        /// </summary>
        private GameSocket socket;

        /// <summary>
        /// Assigned twice. OnCreate builds it over a FedDelegator with PlatformManager.PandoraUrl
        /// as base address. OnStart then replaces it with a plain HttpClientHandler client on
        /// PandoraUrl and fills its default headers. The internet checks pass absolute URLs, so
        /// they do not depend on either base address.
        /// </summary>
        private HttpClient client;
        /// <summary>
        /// JSON body whose keys come from the JsonProperty names, for example DeviceId is written
        /// as device_id. The setters are public and the getters private, so other code can fill
        /// these values but cannot read them back.
        /// </summary>
        struct LoginMessage
        {
            [JsonProperty("country")]
            public string Country { set; private get; }

            [JsonProperty("language")]
            public string Language { set; private get; }

            [JsonProperty("device_id")]
            public string DeviceId { set; private get; }

            [JsonProperty("firmware")]
            public string Firmware { set; private get; }

            [JsonProperty("model")]
            public string Model { set; private get; }

            [JsonProperty("save_uuid")]
            public string Uuid { set; private get; }

            [JsonProperty("time_token")]
            public long TimeToken { set; private get; }

            [JsonProperty("dirtiness")]
            public long Dirtiness { set; private get; }

            [JsonProperty("compatibility")]
            public int Compatibility { set; private get; }

            [JsonProperty("hestiaSlot")]
            public int HestiaSlot { set; private get; }

            [JsonProperty("level_version")]
            public int LevelVersion { set; private get; }

            [JsonProperty("old_save")]
            public string OldSave { set; private get; }

            [JsonProperty("total_playtime")]
            public long Playtime { set; private get; }

            [JsonProperty("offline_events")]
            public List<string> OfflineEvents { set; private get; }
        }

        /// <summary>
        /// One desync report. HandleDesync builds it from the server message and appends it to
        /// DesyncMessages. The pid field takes the message's "level" parameter. timestamp has no
        /// JsonProperty, so Json.NET would write it under its own field name.
        /// </summary>
        public struct DesyncMsg
        {
            [JsonProperty("msg")]
            public string msg;

            [JsonProperty("pid")]
            public int pid;

            [JsonProperty("tag")]
            public string tag;

            public uint timestamp;
        }

        /// <summary>
        /// Durations in milliseconds. CaptainPlanetComponent_OnGaiaInitialized copies
        /// captainPlanetWatch into captainPlanetFullInit.
        /// </summary>
        public struct OnlineTimings
        {
            public long captainPlanetFullInit;
            public long captainPlanetFastInit;
            public long anubisLogin;
            public long serverLogin;
            public long connectToServer;
            public long reachGS;
            public long completeLogin;
        }

        public struct STokenInfo
        {
            public string fedId;
            public string token;
            public HttpStatusCode statusCode;
        }

        /// <summary>
        /// HandleRestartRequest casts the server's target_state integer into this enum and asserts
        /// that the result is not Unknown.
        /// </summary>
        public enum EClientRestartReason
        {
            ProgressReset,
            Unknown
        }

        /// <summary>
        /// Values written by this component: Disconnect sets OFFLINE; HandleLoginStatus sets
        /// STANDBY or CONFLICT; HandleAccountConflictQuestion sets CONFLICT; HandleEventsList
        /// passes through EConnStatus_EventsList and ends on ONLINE.
        /// </summary>
        public enum EConnectionStatus
        {
            OFFLINE,
            CONNECTING,
            STANDBY,
            LOADING,
            ONLINE,
            CONFLICT,
            /// <summary>
            /// HandleEventsList sets this just before ONLINE, so a subscriber to
            /// OnConnectionStatusChanged sees it as a separate, short-lived step.
            /// </summary>
            EConnStatus_EventsList
        }

        private enum EDNSResolutionType
        {
            Unspecified,
            IPv4,
            IPv6,
            Any
        }

        private enum ELoginStatus
        {
            SUCCESS,
            CREATE_CONNECTION_PARSING_FAILURE,
            CREATE_CONNECTION_FAILURE,
            LOGIN_PARSING_FAILURE,
            LOGIN_FAILURE,
            CONNECT_GAME_PARSING_FAILURE,
            CONNECT_GAME_FAILURE,
            NO_PANDORA,
            AUTOMATCH_FAILURE,
            NO_ACCESS_TOKEN,
            OTHER_FAILURE,
            NO_FEDERATION_URL,
            ANUBIS_CONNECTION_INTERRUPTED_1,
            ANUBIS_CONNECTION_INTERRUPTED_2,
            ANUBIS_CONNECTION_INTERRUPTED_3,
            ANUBIS_CONNECTION_INTERRUPTED_4,
            ANUBIS_CONNECTION_INTERRUPTED_5,
            ANUBIS_CONNECTION_INTERRUPTED_6
        }

        /// <summary>
        /// Pass-through HTTP handler that logs each response's request URI and status code and
        /// returns the response unchanged. OnCreate puts it under the first HttpClient.
        /// </summary>
        private class FedDelegator : DelegatingHandler
        {
            EasyOnlineComponent owner;

            public FedDelegator(EasyOnlineComponent owner)
            {
                this.owner = owner;
            }

            async protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request,
                CancellationToken cancellationToken)
            {
                // The call is awaited before logging, so the log line carries the real status
                // code. An exception from the inner handler skips the log and propagates to the
                // caller.
                var result = await base.SendAsync(request, cancellationToken);

                Ixtarex.Logs.Log.Info("PERF !!!!!! HTTP RESULT FROM " + request.RequestUri + ": " + result.StatusCode);

                return result;
            }
        }

        public enum EDataConflictAnswer
        {
            LOCAL,
            REMOTE
        }

        public enum ELinkCredentialType
        {
            Error,
            Relink,
            Relink_All
        }

        /// <summary>
        /// Holds a conflict question that arrived while connecting was true. The next successful
        /// HandleLoginStatus sends it and clears it back to null.
        /// </summary>
        private SPendingConflictQuestion pendingConflictQuestion;

        /// <summary>
        /// Timeouts in milliseconds: 10000 is 10 s and 60000 is 60 s. The chosen one becomes the
        /// interval of the getEvent timer in ScheduleGetEvent.
        /// </summary>
        private const int shortTimeout = 10000;
        private const int longTimeout = 60000;
        /// <summary>
        /// Starts short. OnStart picks from the "hasLongTimeout" option, and the LongTimeout setter
        /// can switch it later.
        /// </summary>
        private int timeout = shortTimeout;
        /// <summary>
        /// 300000 ms is five minutes.
        /// </summary>
        private const int intervalGetEventTimer = 300000;
        /// <summary>
        /// Period of the internet poll timer that StartCheckInternet(false) creates: 30000 ms, one
        /// poll every 30 s.
        /// </summary>
        private const int intervalCheckInternet = 30000;
        /// <summary>
        /// Static, so a single poll timer serves every instance. StartCheckInternet(true) stops it,
        /// disposes it and sets it to null.
        /// </summary>
        private static System.Timers.Timer timerCheckInternet;
        private string federationUrl;
        private Stopwatch loginWatch;
        private Stopwatch captainPlanetWatch;
        private Stopwatch serverLoginWatch;
        private bool useHolos = false;
        private GameSynchronizationContext syncContext = null;
        [TemplateIgnore(true)]
        private TaskCompletionSource<bool> CanInitializeGaia;
        /// <summary>
        /// Remembers, across the two calls of the online-switch handshake, which branch
        /// ReadyToOnlineSwitch took first. It starts at PreConnection.
        /// </summary>
        private OCTLaunchState octState = OCTLaunchState.PreConnection;
        private string sessionIDKey;
        private int sessionID;
        private const int maxSessionIDCount = 10;
        private GameTrackingComponent gameTracker;
        /// <summary>
        /// Written by RandomizeSaveUUID. CaptainPlanetComponent_OnGaiaInitialized publishes it as
        /// the "_userSync" property.
        /// </summary>
        private uint userSyncKey;
        private bool canReloginGameCenter = false;
        private bool forceNextConnect;
        private string lobbyToken;
        private string lobbyTokenEncrypted;


        /// <summary>
        /// PreConnection until the first ReadyToOnlineSwitch, which records whether the game was
        /// connected or forced offline (PrevOffline) or not yet connected (PrevOnline).
        /// </summary>
        enum OCTLaunchState
        {
            PreConnection,
            PrevOnline,
            PrevOffline
        }

        [TemplateIgnore(true)]
        public OnlineTimings onlineTimings = new OnlineTimings();

        [Debug("Online")]
        public static bool HasInternet { get; set; }

        /// <summary>
        /// Set only by the internet checks. ProvideOnlineConnectionStatus sends it to the server as
        /// 1 or 0.
        /// </summary>
        public static bool IsInternetConnected { get; private set; }

        /// <summary>
        /// Setter only. It appends fixed path suffixes to the value, so a base ending in "/" such
        /// as base/ gives base/login/, base/onlineevents/ and base/current-campaign/. A value
        /// without the trailing slash gets glued straight onto the suffix.
        /// </summary>
        [Category("Federation")]
        public string EveUrl
        {
            set
            {
                EveAPI.eveLogin = value + "login/";
                EveAPI.eveUrl = value + "onlineevents/";
                EveAPI.eveCurrentCampaign = value + "current-campaign/";
            }
        }

        /// <summary>
        /// Setter-only editor fields that write straight through to Environment.Instance. OnStart
        /// reads DataCenter when it builds the Fed-Datacenter header, so a value set after OnStart
        /// does not reach that header.
        /// </summary>
        [Category("Federation")]
        public string DataCenter
        {
            set => Environment.Instance.DataCenter = value;
        }

        [Category("Federation")]
        public string Scope
        {
            set => Environment.Instance.FederationScope = value;
        }

        /// <summary>
        /// Credential reads back the login value that this setter writes. OnCreate passes it,
        /// together with the password, to newFederationFound.
        /// </summary>
        [Category("Federation")]
        public string OverrideCredential
        {
            set => Environment.Instance.FederationLogin = value;
        }

        [Category("Federation")]
        public string OverrideCredentialPassword
        {
            set => Environment.Instance.FederationPassword = value;
        }

        private string SessionIDPath { get; }

        public string PandoraUrl { get; private set; }

        [TemplateIgnore(true)]
        public string Credential
        {
            get => Environment.Instance.FederationLogin;
        }

        /// <summary>
        /// Local UTC milliseconds plus ServerTimeOffset. For example, local 1000000 ms with an
        /// offset of 2500 gives 1002500.
        /// </summary>
        public long ServerTime
        {
            get
            {
                return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + ServerTimeOffset;
            }
        }
        /// <summary>
        /// Stays 0 until the first timetoken_read or timetoken_reset message, so until then
        /// ServerTime equals the local clock.
        /// </summary>
        public long ServerTimeOffset { get; private set; } = 0;

        /// <summary>
        /// Waiters on the login. HandleLoginStatus and the LongTimeout setter complete it with
        /// true, and Disconnect cancels it and sets it to null.
        /// </summary>
        TaskCompletionSource<bool> connectedTask;
        TaskCompletionSource<bool> captainPlanetTask;
        MessageDispatcherComponent dispatcher;

        [TemplateIgnore(true)]
        public bool LongTimeout
        {
            // Besides choosing the timeout, setting this releases anyone waiting on connectedTask
            // with true. This happens for either value, true or false.
            set
            {
                timeout = value ? longTimeout : shortTimeout;
                if (connectedTask != null)
                    connectedTask.TrySetResult(true);
            }
        }

        [TemplateIgnore(true)]
        private string ActiveCampaignTags
        {
            // An empty string gives an empty array. Any other value is stored whole as a
            // one-element array, while EveAPI gets it split on spaces. For example, "a b" sets the
            // property to ["a b"] and EveAPI to ["a","b"]. A null value gives the property a
            // one-element array holding null and gives EveAPI an empty array.
            set
            {
                string[] strs = (value != "" ? new string[1] { value } : new string[0]);
                setProperty("#campaigntags", strs, null, EasyOnline.ECredentialType.CT_SCREEN_NAME, null);
                EveAPI.activeCampaignTags = (value != null && value != "" ? value.Split(' ') : new string[0]);
            }
        }

        EDNSResolutionType dnsResolutionType = EDNSResolutionType.Unspecified;

        /// <summary>
        /// Editor button, shown only while Online is false. It calls Connect with forced set to
        /// true.
        /// </summary>
        [Category("Debug"), Ixtarex.Util.Verb("Connect"), VisibleIfNot("Online")]
        public void ConnectButton()
        {
            Connect(forced: true);
        }

        [Category("Debug"), Ixtarex.Util.Verb("Disconnect"), VisibleIf("Online")]
        public void DisconnectButton()
        {
            Disconnect();
        }

        [Debug("Online")]
        public static void DesyncTest()
        {
            // Works on a local copy of the dirtiness counter. The copy is incremented, and when it
            // becomes 1 (it was 0), the level manager's DirtinessCheck is turned on.
            ulong levelDirtyness = Find.First<LevelManager>().levelDirtiness;

            if (++levelDirtyness == 1)
                Find.First<LevelManager>().DirtinessCheck = true;

            Ixtarex.Logs.Log.Info("incrementing user dirtiness: " + levelDirtyness);

            NetworkMessage msg = new NetworkMessage("leveldirtykey");

            // The 64-bit value is sent as two ints: the cast keeps the low 32 bits and the shift
            // gives the high 32 bits. For example, 0x100000002 sends userkey 2 and key2 1.
            msg.SetParamInt("userkey", (int)levelDirtyness);
            msg.SetParamInt("key2", (int)(levelDirtyness >> 32));

            Find.First<EasyOnlineComponent>().Send(msg);
        }

        [Debug("Online")]
        public static void RebootConnection()
        {
            Find.First<EasyOnlineComponent>().Disconnect(true);
        }

        [Debug("Online")]
        public static void DisconnectFromGS()
        {
            var easyOnlineComponent = Find.First<EasyOnlineComponent>();
            if (easyOnlineComponent == null)
                return;
            // With enableConnection false, ClientDisconnected ignores socket drops, so the
            // component no longer goes offline and reschedules the event fetch.
            easyOnlineComponent.enableConnection = false;
        }

        [Debug("Online")]
        public static void ConnectToGS()
        {
            var easyOnlineComponent = Find.First<EasyOnlineComponent>();
            if (easyOnlineComponent == null)
                return;
            easyOnlineComponent.enableConnection = true;
            // Turns drop handling back on and fetches the events list at once, while also arming
            // the timer.
            easyOnlineComponent.ScheduleGetEvent(forced: true);
        }

        [Debug("Online")]
        public static bool SpamUpdate { get; set; }

        [Ixtarex.Engine.UI.Diagnostics.Debug("Online")]
        async static public void CheckInternet()
        {
            // Polls the Hestia ApiHost option's /time endpoint once. A success status sets the
            // flag to true; any other status leaves the flag as it was.
            HttpResponseMessage response = await Find.First<EasyOnlineComponent>().client.GetAsync(Options.Instance.GetData("ApiHost@Hestia", "http://time-api.example") + "/time");
            if (response.IsSuccessStatusCode)
            {
                IsInternetConnected = true;
            }
        }

        [Debug("Online")]
        static public void ReadInbox()
        {
            EasyOnlineComponent eomanager = Find.First<EasyOnlineComponent>();
            if (eomanager == null)
                return;
            NetworkMessage msg = new NetworkMessage("inbox_read");
            // Sent through the first EasyOnlineComponent session to the LevelId session; the reply
            // comes back to the READ_INBOX handler that OnStart registered.
            eomanager.Session<EasyOnlineComponent>().Send(eomanager.LevelId, msg);
        }

        [Debug("Online")]
        static public void GetSaveFromServer()
        {
            EasyOnlineComponent eomanager = Find.First<EasyOnlineComponent>();
            if (eomanager == null)
                return;
            NetworkMessage msg = new NetworkMessage("savefromserver");
            eomanager.Session<EasyOnlineComponent>().Send(eomanager.LevelId, msg);
        }

        [Debug("Online")]
        static public async void TestConnection()
        {
            EasyOnlineComponent eomanager = Find.First<EasyOnlineComponent>();

            if (eomanager == null)
                return;

            NetworkMessage msg = null;

            try
            {
                // Waits for the "TestConnection" reply. Any exception, a timeout among them, shows
                // a red "request timeout" popup for 3 s and ends the command.
                msg = await eomanager.Request<EasyOnlineComponent, NetworkMessage>("TestConnection", new NetworkMessage("testconnection"));
            }
            catch (Exception)
            {
                try
                {
                    ConsolePopup popup = Find.First<ConsoleGroup>().CreatePopup();
                    popup.SetText("request timeout");
                    popup.SetColor(Color.Red);
                    popup.Spawn();
                    popup.duration = 3.0f;
                }
                catch (Exception) { }
                return;
            }

            ConsolePopup popup2 = Find.First<ConsoleGroup>().CreatePopup();

            // The reply's "success" parameter must be a boxed bool; it picks both the text and the
            // colour.
            popup2.SetText(((bool)(msg.GetParam("success")) ? "ping test succeed!" : "ping test failed!"));

            popup2.SetColor(((bool)(msg.GetParam("success")) ? Color.Green : Color.Red));
            popup2.Spawn();
        }

        [Debug("Online")]
        static public void RandomizeSaveUUID()
        {
            // Random.Next returns a value from 0 to int.MaxValue - 1, so the uint and the int
            // stored in preferences hold the same number.
            Find.First<EasyOnlineComponent>().userSyncKey = (uint)new System.Random().Next();
            AppPreferences.SetPreference("SyncKey", (int)Find.First<EasyOnlineComponent>().userSyncKey);
        }

        [Debug("Online")]
        static public void ReinitGaia()
        {
            EasyOnlineComponent comp = Find.First<EasyOnlineComponent>();

            // Clearing the flag first lets BeginInitializeGaia run the online-library
            // initialization again.
            comp.CaptainPlanetInitialized = false;
            comp.BeginInitializeGaia();
        }

        [Debug("Online")]
        static public void ActivateEvents()
        {
            EasyOnlineComponent omc = Find.First<EasyOnlineComponent>();
            NetworkMessage msg = new NetworkMessage("event_activate_tester");

            omc.ScheduleGetEvent(true);

            omc.Send(omc.LevelId, msg);

            // Moves the simulated clock 21601 s ahead of now, which is six hours and one second.
            // The events fetch is scheduled and forced first, and the activation message is then
            // sent.
            TimeManager.simulatedDate = DateTime.Now.AddSeconds(21601.0).Ticks;
        }

        /// <summary>
        /// Asks the server for its time again; HandleTimeTokenNegotiation takes the answer.
        /// </summary>
        public void SyncClock() => Send(LevelId, new NetworkMessage("timetoken_request"));

        [Debug("Online")]
        static public void QuantumRefresh()
        {
            EasyOnlineComponent omc = Find.First<EasyOnlineComponent>();

            NetworkMessage msg = new NetworkMessage("timetoken_request");

            // With TimeToken at 0, ReadyToOnlineSwitch's check that now is at or past TimeToken
            // holds until a new token value is stored.
            omc.TimeToken = 0;

            omc.Send(omc.LevelId, msg);
        }

        [Debug("Online")]
        static public void ParticipateEvent()
        {
            NetworkMessage msg = new NetworkMessage("participate_event_test");

            Find.First<EasyOnlineComponent>().Send(Find.First<EasyOnlineComponent>().LevelId, msg);
        }

        public void HandleDesync(NetworkMessage msg)
        {
            // The message must carry needRestart as a boxed bool, level as an int and timestamp as
            // a uint; a different boxed type makes these casts throw.
            bool needRestart = (bool)(msg.GetParam("needRestart"));
            Ixtarex.Logs.Log.Info("desync received, needs restart: " + needRestart);
            Ixtarex.Logs.Log.Debug("Desync reason: " + (string)(msg.GetParam("msg")));
            Ixtarex.Logs.Log.Info(((string)(msg.GetParam("tag"))));
            Ixtarex.Logs.Log.Info(((string)(msg.GetParam("line"))));
            Ixtarex.Logs.Log.Info(((string)(msg.GetParam("stack"))));

            DesyncMsg me = new DesyncMsg();

            me.msg = (string)(msg.GetParam("msg"));
            me.pid = (int)(msg.GetParam("level"));
            me.tag = (string)(msg.GetParam("tag"));
            me.timestamp = (uint)(msg.GetParam("timestamp"));

            // Every desync is recorded. OnDesynced is raised only when the server asks for a
            // restart.
            DesyncMessages.Add(me);

            if (needRestart)
            {
                if (OnDesynced != null)
                    OnDesynced();
            }
        }

        /// <summary>
        /// Runs on a System.Timers thread and blocks on the request. Any exception, including the
        /// one EnsureSuccessStatusCode throws for a non-success status, sets IsInternetConnected to
        /// false.
        /// </summary>
        private void checkInternetConnect_Elapsed(System.Object source, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                var child = client.GetAsync("http://time-api.example/time");
                var isCompleted = child.GetAwaiter().GetResult();
                isCompleted.EnsureSuccessStatusCode();
                IsInternetConnected = true;
            }
            catch (Exception)
            {
                IsInternetConnected = false;
            }
        }

        /// <summary>
        /// Called with false, it starts polling every 30 s, and the first poll comes only after one
        /// full interval. Called with true, it stops and disposes any running poll timer; with none
        /// running, it does nothing.
        /// </summary>
        public void StartCheckInternet(bool isConnected = true)
        {
            if (isConnected == false)
            {
                timerCheckInternet = new System.Timers.Timer(intervalCheckInternet);
                timerCheckInternet.Elapsed += checkInternetConnect_Elapsed;
                timerCheckInternet.Enabled = true;
                timerCheckInternet.Start();
            }
            else
            {
                if (timerCheckInternet != null)
                {
                    timerCheckInternet.Stop();
                    timerCheckInternet.Dispose();
                    timerCheckInternet = null;
                }
            }
        }

        public void HandleHeartBeat(NetworkMessage msg)
        {
            // Heartbeat: the received message is returned as its own reply.
            msg.Return(msg);
        }

        public void HandleOnlineLog(NetworkMessage msg)
        {
            if (Analytics.Instance != null)
            {
                // The parameters are cast straight into the Analytics enums and types. When
                // Analytics.Instance is null, the log entry is dropped.
                Analytics.Instance.LogOnlineEvent((Analytics.LogCategory)(msg.GetParam("category")), (Analytics.LoggerType)(msg.GetParam("loggerType")), (Analytics.Collection)(msg.GetParam("collection")), (ADF.MessageType)(msg.GetParam("messageType")), (string)(msg.GetParam("eventName")), (string)(msg.GetParam("eventDetails")), (int)(msg.GetParam("eventValue")));
            }
        }

        /// <summary>
        /// JSON payload built by both the level_start and the level_end handlers in OnStart.
        /// </summary>
        private struct LevelStartMsg
        {
            [JsonProperty("level")]
            public int level;
            [JsonProperty("type")]
            public string type;
            [JsonProperty("boosters")]
            public List<string> boosters;
        }

        /// <summary>
        /// Handler for "onlineswitch_hello". Each call acknowledges with "onlineswitch_ack". The
        /// first non-error call only records the current state and starts a connection. A later
        /// call settles Online from what was recorded and then switches the socket to match.
        /// </summary>
        public void ReadyToOnlineSwitch(NetworkMessage msg)
        {
            // On an error reply the ack is still sent and internet polling starts. octState,
            // Online and the socket stay as they were.
            if (msg.GetMessageType() == NetworkMessage.MessageType.ERROR)
            {
                Send(LevelId, new NetworkMessage("onlineswitch_ack"));
                StartCheckInternet(isConnected: false);
                return;
            }
            StartCheckInternet(isConnected: true);
            Send(LevelId, new NetworkMessage("onlineswitch_ack"));
            // Three cases: already connected (or forced offline), not connected and not
            // connecting, and connecting still in progress.
            if (ForceOffline || Connected)
            {
                // First pass in the connected case: it records PrevOffline, starts EasyConnect and
                // leaves Online untouched until the next hello.
                if (octState == OCTLaunchState.PreConnection)
                {
                    octState = OCTLaunchState.PrevOffline;
                    EasyConnect();
                    return;
                }
                if (octState == OCTLaunchState.PrevOffline)
                    Online = true;
                else
                    Online = GetComponent<AppComponent>().IsOnline();
            }
            else if (!Connecting)
            {
                // First pass while idle: it records PrevOnline and starts a forced EasyConnect. On
                // the next hello, PrevOnline gives Online true with loginLog "no_internet".
                if (octState == OCTLaunchState.PreConnection)
                {
                    octState = OCTLaunchState.PrevOnline;
                    EasyConnect(forced: true);
                    return;
                }
                if (octState == OCTLaunchState.PrevOnline)
                {
                    Online = true;
                    GetComponent<GameTrackingComponent>().loginLog = "no_internet";
                }
                else
                    Online = GetComponent<AppComponent>().IsOnline();
            }
            else
            {
                // First pass while connecting: it records PrevOnline without starting anything. On
                // the next hello, Online becomes true with loginLog "no_timetoken".
                if (octState == OCTLaunchState.PreConnection)
                {
                    octState = OCTLaunchState.PrevOnline;
                    return;
                }
                if (octState == OCTLaunchState.PrevOnline)
                {
                    Online = true;
                    GetComponent<GameTrackingComponent>().loginLog = "no_timetoken";
                }
                else
                    Online = GetComponent<AppComponent>().IsOnline();
            }
            // Online decides whether the socket may connect. When it is false, an expired time
            // token also triggers QuantumRefresh.
            if (Online)
            {
                socket.enableConnection = true;
                Ixtarex.Logs.Log.Info("OCT: Online");
            }
            else
            {
                socket.enableConnection = false;
                // TimeToken is compared with local UTC milliseconds, not ServerTime. For example,
                // TimeToken 0 is always expired.
                if (DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() >= TimeToken)
                    QuantumRefresh();
                Ixtarex.Logs.Log.Info("OCT: Offline");
            }
        }

        public void ProvideOnlineConnectionStatus()
        {
            // Reports the latest result of the internet checks as 1 or 0.
            NetworkMessage msg2 = new NetworkMessage("onlineswitch_hi");

            msg2.SetParamInt("isConnected", IsInternetConnected ? 1 : 0);
            Send(LevelId, msg2);
        }

        /// <summary>
        /// Registered in OnStart as the handler for "onlineswitch_hi". It answers with
        /// "onlineswitch_hello" carrying resultCode 1000.
        /// </summary>
        public void AckingOnlineSwitch()
        {
            NetworkMessage msg = new NetworkMessage("onlineswitch_hello");

            msg.SetParamInt("resultCode", 1000);
            Send(LevelId, msg);
        }

        public void HandleLoginStatus(NetworkMessage msg)
        {
            // Login status is ignored while a conflict question is open or after the connection
            // was set OFFLINE. Without this, a late login message could overwrite those states.
            // A question still pending from connecting is not open yet: this login replays it.
            if ((ConnectionStatus == EConnectionStatus.CONFLICT && pendingConflictQuestion == null) || ConnectionStatus == EConnectionStatus.OFFLINE)
                return;
            string error = (string)(msg.GetParam("error"));
            if (error != null)
            {
                Ixtarex.Logs.Log.Info("Login error: " + (string)(msg.GetParam("error")));
                // Any error leads to Disconnect(reconnect: true), which reschedules the event
                // fetch. A "banned:" prefix additionally sets OFFLINE first and shows the Ban
                // screen with the message that follows the prefix.
                if (error.StartsWith("banned:"))
                {
                    ConnectionStatus = EConnectionStatus.OFFLINE;
                    Ixtarex.Engine.UI.Controls.MenuStack.Instance?.Push(new Ban(error.Substring("banned:".Length)));
                }
                Disconnect(reconnect: true);
                return;
            }
            // Success path: it clears the last error and refreshes the two achievement properties
            // before the status changes below.
            LastConnectionError = null;
            Instance.SetProperty("AchievementCount", AchievementsManager.Instance.GetUnlockedAchievementCount());
            Instance.SetProperty("AchievementTotal", AchievementsManager.Instance.NumberOfAchievements());
            DeviceReputation setPayerProperties = DeviceManager.GetInstance().GetComponent<DeviceReputation>();
            setPayerProperties.SetPayerProperties();
            // Restarted on each successful login. Disconnect uses its elapsed time in the
            // disconnect analytics, and skips that log while it is still null.
            loginWatch = Stopwatch.StartNew();
            if (!CaptainPlanetInitialized)
                captainPlanetWatch = Stopwatch.StartNew();
            // A question stored by HandleAccountConflictQuestion while connecting is sent now,
            // with the original message index and user 0.
            if (pendingConflictQuestion != null)
            {
                NetworkMessage msg2 = new NetworkMessage(pendingConflictQuestion.msgIndex);
                msg2.SetParamJson("data", "question", pendingConflictQuestion.data);
                msg2.SetParamInt("user", 0);
                Send(LevelId, msg2);
                ConnectionStatus = EConnectionStatus.CONFLICT;
                pendingConflictQuestion = null;
            }
            else
                ConnectionStatus = EConnectionStatus.STANDBY;
            // Login waiters are released only after the status is set, so they see STANDBY or
            // CONFLICT.
            if (connectedTask != null)
                connectedTask.TrySetResult(true);
            Analytics.Instance.OnlineLogin((ulong)(HardwareLocalIdentifier.LocalId), (string)(msg.GetParam("id")), (string)(msg.GetParam("ip")), (string)(msg.GetParam("isp")), (string)(msg.GetParam("location")));

            try
            {
                Ixtarex.Logs.Log.Info("esecuzione dalla line 1487");
                Debug.Assert(GameInfo.Instance.SaveLocation != "override");

                // A missing syncData becomes an empty byte array. A string is parsed as a save,
                // and anything else must be a byte array read as a binary save; another type makes
                // the cast throw into the catch below.
                object data = msg.GetParam("syncData") ?? new byte[0];
                PlayerSave remoteSave = data is string ? PlayerSave.Parse((string)data) : PlayerSave.Read(new MemoryStream((byte[])data));

                // Debug.Assert does nothing in release builds. The size check on the next line
                // still runs there and writes the local save when the remote one is empty.
                Debug.Assert(remoteSave.Size > 0, "Remote save has size 0 but it should have something in it at this point !!");
                if (remoteSave.Size <= 0)
                {
                    Debug.Assert(GameInfo.Instance.SaveLocation != "override");
                    PlayerSave.Instance.WriteToPath("");
                    Ixtarex.Logs.Log.Info("[Save/Synch] Saved data after the following app code (Write) in the following location:" + GameInfo.Instance.SaveLocation);
                }
                else
                {
                    // A remote save without a SynchronizationKey entry also makes the local save
                    // be written.
                    if (!remoteSave.Contains("SynchronizationKey"))
                    {
                        Ixtarex.Logs.Log.Info("esecuzione dalla line 1502");
                        PlayerSave.Instance.WriteToPath("");
                        Ixtarex.Logs.Log.Info("[Save/Synch] Saved data after the following app code (Write) in the following location:" + GameInfo.Instance.SaveLocation);
                    }
                }
            }
            catch(Exception e)
            {
                // A failure to read the save is only logged. The connection status and the login
                // waiters have already been updated above.
                Ixtarex.Logs.Log.Info("Fail to read remote save: " + e.ToString());
            }
        }

        /// <summary>
        /// The events the server sends after login: the SEM takes them, and the logged-in session
        /// is online. As for a login, a conflict or an OFFLINE connection keeps its status.
        /// </summary>
        public void HandleEventsList(NetworkMessage msg)
        {
            // The events reach the SEM component before the status check. In CONFLICT or OFFLINE
            // they are still delivered, and only the status change is skipped. Unlike
            // HandleLoginStatus, a pending conflict question does not let the change through.
            Find.First<Game.SocialEvents.SEMComponent>()?.ReceiveEvents(msg);
            if (ConnectionStatus == EConnectionStatus.CONFLICT || ConnectionStatus == EConnectionStatus.OFFLINE)
                return;
            // The two assignments fire OnConnectionStatusChanged twice, because the setter skips a
            // value only when it equals the current one.
            ConnectionStatus = EConnectionStatus.EConnStatus_EventsList;
            ConnectionStatus = EConnectionStatus.ONLINE;
        }

        public void HandleTimeTokenNegotiation(NetworkMessage msg)
        {
            // time_sec arrives in seconds and is scaled to milliseconds. For example, time_sec 100
            // gives 100000. With a local clock of 97000 ms, the offset is 3000 and ServerTime runs
            // 3 s ahead of the local clock.
            long serverTime = (long)(msg.GetParam("time_sec"));
            serverTime *= 1000;
            ServerTimeOffset = serverTime - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            // The value must be a boxed int. It is stored as the number of seconds until the next
            // reconnect.
            SecUntilNextReconnect = (int)(msg.GetParam("sec_until_reconnect"));
            if (CaptainPlanet.Instance != null)
                CaptainPlanet.Instance.InitNonce(msg);
            // The CaptainPlanet waiter is released once with true and then cleared, so later time
            // tokens leave it alone.
            if (captainPlanetTask != null)
            {
                captainPlanetTask.TrySetResult(true);
                captainPlanetTask = null;
            }

            Ixtarex.Logs.Log.Info("Precisione Compute Server Time: " + ServerTime);
            Ixtarex.Logs.Log.Info("Precisione Compute Server Time Offset: " + ServerTimeOffset);
            Ixtarex.Logs.Log.Info("Precisione Compute Sec Until Next Reconnect: " + SecUntilNextReconnect);
            // Logs a derived token: server time plus SecUntilNextReconnect in milliseconds. For
            // example, server time 100000 with 20 s gives 120000.
            Ixtarex.Logs.Log.Info("Precisione Compute Time Token: " + ((DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + ServerTimeOffset) + SecUntilNextReconnect * 1000));
        }

        /// <summary>
        /// Sets CONFLICT at once. When not connecting, it answers right away with the message body
        /// as the question and user 0. While connecting, it stores the body and message index, and
        /// HandleLoginStatus sends them after the login.
        /// </summary>
        public void HandleAccountConflictQuestion(NetworkMessage msg)
        {
            ConnectionStatus = EConnectionStatus.CONFLICT;
            if (!Instance.connecting)
            {
                NetworkMessage response = new NetworkMessage(msg.Index);

                response.SetParamJson("data", "question", (JToken)(msg.GetParam("body")));
                response.SetParamInt("user", 0);
                Send(LevelId, response);
            }
            else
            {
                pendingConflictQuestion = new SPendingConflictQuestion();
                pendingConflictQuestion.data = (JToken)(msg.GetParam("body"));
                pendingConflictQuestion.msgIndex = msg.Index;
            }
        }

        private class SPendingConflictQuestion
        {
            public JToken data;
            public uint msgIndex;
        }

        /// <summary>
        /// When false, ClientDisconnected ignores socket drops; DisconnectFromGS and ConnectToGS
        /// flip it.
        /// </summary>
        private bool enableConnection;
        /// <summary>
        /// Cleared by Disconnect, which first copies it for the analytics label.
        /// </summary>
        private bool connecting;
        private bool serverLoadingPhase;
        private bool properlyOffline;
        private long lastConnectionAttempt = 0;
        private int automatchRetryTimeIndex = 0;
        private int[] automatchRetryTiming;

        /// <summary>
        /// The setter fires OnConnectionStatusChanged only on a real change. For example, OFFLINE
        /// set again while already OFFLINE raises nothing.
        /// </summary>
        public EConnectionStatus ConnectionStatus
        {
            get => connectionStatus;
            private set
            {
                if (connectionStatus == value)
                    return;
                connectionStatus = value;
                OnConnectionStatusChanged?.Invoke(value);
            }
        }

        private EConnectionStatus connectionStatus;

        public string LastConnectionError { get; private set; }

        public long SecUntilNextReconnect { get; private set; }

        [TemplateIgnore(true)]
        public int SessionCounter { get; private set; }

        public bool CaptainPlanetInitialized { get; private set; }

        /// <summary>
        /// Null until HandleInitMessage stores the status from the first full initialization.
        /// </summary>
        public System.Nullable<Ixtarex.CaptainPlanet.CaptainPlanet.ConnectionStatus> ConfigStatus { get; private set; } = null;

        [Category("Debug")]
        public string OverrideLanguage
        {
            set
            {
                Environment.Instance.OverrideLanguage = value;
            }
        }

        [Category("Debug")]
        public string OverrideCountry
        {
            set
            {
                Environment.Instance.OverrideCountry = value;
            }
        }

        /// <summary>
        /// Doubled before each wait in ReloginGameCenter, so successive calls wait 2000, 4000, 8000
        /// ms and so on.
        /// </summary>
        private int reloginDelayTime = 1000;

        /// <summary>
        /// The debug setters below re-map the LevelId session on the dispatcher. They need the
        /// dispatcher that OnStart sets.
        /// </summary>
        [Category("Debug")]
        [EnabledIfNot("LocalServer")]
        public string ControllerHost
        {
            set
            {
                dispatcher.MapSessionTo(LevelId, value);
            }
        }

        [Category("Debug")]
        [EnabledIfNot("LocalServer")]
        public int ControllerPort
        {
            set
            {
                // Keeps the current host from the session location and changes only the port.
                dispatcher.MapSessionTo(LevelId, dispatcher.GetSessionLocation(LevelId).First, value);
            }
        }

        [Category("Debug")]
        [EnabledIfNot("LocalServer")]
        public string RoomId
        {
            set
            {
                dispatcher.SetCurrentSessionId(LevelId, value);
            }
        }

        /// <summary>
        /// The assigned value is ignored. Any assignment, true or false, pins the session id to
        /// "local_level_id" and maps it to the current LocalHost and LocalPort.
        /// </summary>
        [Category("LocalServer")]
        public bool LocalServer
        {
            set
            {
                dispatcher.SetCurrentSessionId(LevelId, "local_level_id");
                dispatcher.MapSessionTo(LevelId, LocalHost, LocalPort);
            }
        }

        [Category("LocalServer"), EnabledIf("LocalServer")]
        public string LocalHost
        {
            // The session location is a pair: First is the host and Second is the port.
            get => dispatcher.GetSessionLocation(LevelId).First;
            set
            {
                dispatcher.MapSessionTo(LevelId, value);
            }
        }

        [Category("LocalServer"), EnabledIf("LocalServer")]
        public int LocalPort
        {
            get => dispatcher.GetSessionLocation(LevelId).Second;
            set
            {
                dispatcher.MapSessionTo(LevelId, dispatcher.GetSessionLocation(LevelId).First, value);
            }
        }

        [Category("Debug")]
        public bool ForceOffline { set; get; }

        public bool IsActiveDataCollection { get; }

        [TemplateIgnore(true)]
        public List<DesyncMsg> DesyncMessages { private set; get; }

        /// <summary>
        /// Takes the session id from Environment and publishes it as the "#SessionID" property.
        /// </summary>
        void GenerateAndSaveSessionID()
        {
            SessionId = Environment.Instance.SessionID;

            Ixtarex.Logs.Log.Debug("#SessionID:" + SessionId);

            setProperty("#SessionID", SessionId, null, EasyOnline.ECredentialType.CT_SCREEN_NAME, null);
        }

        private bool Online { get; set; }

        [TemplateIgnore(true)]
        public List<string> KnownCredentials { private set; get; }

        public event Action<EConnectionStatus> OnConnectionStatusChanged;

        /// <summary>
        /// The transaction handler that PurchaseManager.InitNet puts on this game object.
        /// </summary>
        public TransactionHandler transactionHandler => GetComponent<TransactionHandler>();

        /// <summary>
        /// Sends the device's acquisition source to Crashlytics only when a DeviceReputation
        /// component exists.
        /// </summary>
        private void SetCrashlyticsValues()
        {
            var deviceReputation = DeviceManager.GetInstance().GetComponent<DeviceReputation>();
            if (deviceReputation != null)
            {
                Logger.SetCrashlyticsValue(Ixtarex.Logs.Crashlytics.Category.AppInfo_Publisher, deviceReputation.acquisitionSource);
            }
        }

        public event Action OnDesynced;

        public event EventHandler CanApplyHestiaConfigChanged;


        /// <summary>
        /// Subscribed to CaptainPlanet's event in OnCreate. It applies only when
        /// SetApplyHestiaConfig has already run. If CaptainPlanet raises the event first, the call
        /// returns here and nothing is applied through this path.
        /// </summary>
        void CanApplyStashedHestiaConfigChanged(object sender, EventArgs args)
        {
            if (CanApplyHestiaConfig == false) return;

            ApplyHestiaConfig();
        }

        public bool CanApplyHestiaConfig { get; private set; }

        /// <summary>
        /// Lets a stashed remote config be applied from now on and tells the listeners of
        /// CanApplyHestiaConfigChanged at once.
        /// </summary>
        public void SetApplyHestiaConfig()
        {
            CanApplyHestiaConfig = true;
            CanApplyHestiaConfigChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// async void: callers cannot await it, and an exception from UpdatePandoraServer is not
        /// returned to them.
        /// </summary>
        async public void ApplyHestiaConfig(bool forced = false)
        {
            // The stashed config becomes the CRM's game config, and the game hears it was applied.
            var services = CaptainPlanet.Instance;
            if (services != null && services.CanApplyStashedHestiaConfig)
            {
                services.CrmGameConfig = services.StashedHestiaConfig;
                Game.Scripts.Events.EventManager.Instance?.OnAfterHestiaApplied?.Invoke();
            }
            // This local socket is the one from the session lookup, not the field. With no
            // session, nothing more happens after the config step.
            var socket = Session<GameSocket>();
            if (socket == null)
                return;
            // The session socket may connect only when UpdatePandoraServer reports true.
            socket.enableConnection = await socket.UpdatePandoraServer();
        }

        /// <summary>
        /// Each subscription adds a handler to OnConnectionStatusChanged, and disposing it removes
        /// that handler.
        /// </summary>
        public IObservable<EConnectionStatus> WhenConnectionStatusChanged => System.Reactive.Linq.Observable.FromEvent<EConnectionStatus>(h => OnConnectionStatusChanged += h, h => OnConnectionStatusChanged -= h);

        /// <summary>
        /// Sets the properties, starts timing the online-library initialization and builds the
        /// first client. It then registers the federation credentials and subscribes to
        /// CaptainPlanet's config event, which OnDestroy removes again.
        /// </summary>
        protected override void OnCreate()
        {
            initProperties();
            Instance.SetProperty("AchievementCount", AchievementsManager.Instance.GetUnlockedAchievementCount());
            Instance.SetProperty("AchievementTotal", AchievementsManager.Instance.NumberOfAchievements());
            captainPlanetWatch = Stopwatch.StartNew();

            client = new HttpClient(new FedDelegator(this))
            {
                BaseAddress = new Uri(PlatformManager.PandoraUrl)
            };

            newFederationFound(Environment.Instance.FederationLogin, Environment.Instance.FederationPassword);
            // The subscription is made only when CaptainPlanet exists at creation. OnDestroy
            // removes it under the same check.
            if (CaptainPlanet.Instance != null)
                CaptainPlanet.Instance.CanApplyStashedHestiaConfigChanged += CanApplyStashedHestiaConfigChanged;
        }

        protected override void OnDestroy()
        {
            if (CaptainPlanet.Instance != null)
                CaptainPlanet.Instance.CanApplyStashedHestiaConfigChanged -= CanApplyStashedHestiaConfigChanged;
        }

        public void EnableConnection()
        {
            enableConnection = true;
        }

        /// <summary>
        /// Builds the socket and sessions, replaces the HTTP client, sets up the dispatcher and
        /// registers every message handler. Handlers and debug setters that use socket or
        /// dispatcher depend on this having run.
        /// </summary>
        public override void OnStart()
        {
            socket = new GameSocket();
            socket.ClientDisconnected += ClientDisconnected;
            // Four sessions, indexes 0 to 3, all over the same socket.
            for (int i = 0; i < 4; ++i)
            {
                Add(new Session<GameSocket>(i, socket));
            }

            MilestoneManager.Instance.m_watcherComponent = GetComponent<WatcherComponent>();
            // Replaces the client from OnCreate. This one allows only TLS 1.1 and 1.2, keeps no
            // cookies, and has no FedDelegator, so its responses are not logged.
            client = new HttpClient(new HttpClientHandler
            {
                SslProtocols = SslProtocols.Tls11 | SslProtocols.Tls12,
                UseCookies = false
            });

            // new Uri throws when PandoraUrl is null or not an absolute URI, so it must be set
            // before OnStart.
            client.BaseAddress = new Uri(PandoraUrl);

            client.DefaultRequestHeaders.Add("Accept", "*/*");
            client.DefaultRequestHeaders.Add("User-Agent", "Katana");
            client.DefaultRequestHeaders.Add("Sec-WebSocket-Extensions", "permessage-deflate");
            client.DefaultRequestHeaders.Add("Sec-WebSocket-Key", GetHttpSecKey());
            client.DefaultRequestHeaders.Add("Sec-WebSocket-Version", "13");

            // Without a data center, the header falls back to "shared". The other Fed- headers are
            // added only when their Environment values are non-null.
            if (Environment.Instance.DataCenter != null)
                client.DefaultRequestHeaders.Add("Fed-Datacenter", Environment.Instance.DataCenter);
            else
                client.DefaultRequestHeaders.Add("Fed-Datacenter", "shared");

            if (Environment.Instance.SharedGCMSenderID != null)
                client.DefaultRequestHeaders.Add("Fed-GCMSenderID", Environment.Instance.SharedGCMSenderID);
            if (Environment.Instance.SharedAppGroup != null)
                client.DefaultRequestHeaders.Add("Fed-AppGroup", Environment.Instance.SharedAppGroup);
            if (Environment.Instance.SharedAppleID != null)
                client.DefaultRequestHeaders.Add("Fed-AppleID", Environment.Instance.SharedAppleID);
            if (Environment.Instance.SharedOSName != null)
                client.DefaultRequestHeaders.Add("Fed-OSName", Environment.Instance.SharedOSName);

            Add(new WatcherComponent());
            // Reuses an existing dispatcher component or adds one, then points it at the shared
            // socket before any handler is registered.
            dispatcher = GetComponent<MessageDispatcherComponent>() ?? Add(new MessageDispatcherComponent());
            dispatcher.Socket = socket;
            dispatcher.RegisterHandler("TestConnection", msg =>
            {
                Request<EasyOnlineComponent>("TestConnection", msg);
            });
            Connected = false;
            GetComponent<PurchaseManager>().InitNet();
            useHolos = Options.Instance.GetData("useHolos", false);
            syncContext = new GameSynchronizationContext();
            if (Options.Instance.GetData("logLanguageAndCountry", false))
            {
                var language = string.Empty;

                if (Environment.Instance.OverrideLanguage != null)
                    language = Environment.Instance.OverrideLanguage;
                else
                    language = LanguageManager.Instance.GetSelectedLanguage();

                var country = string.Empty;

                if (Environment.Instance.OverrideCountry != null)
                    country = Environment.Instance.OverrideCountry;
                else
                    country = LanguageManager.Instance.GetCountry();

                Ixtarex.Logs.Log.Warning("[LAC] Local Language: " + language);
                Ixtarex.Logs.Log.Warning("[LAC] Local Country: " + country);

            }
            timeout = Options.Instance.GetData("hasLongTimeout", false) ? longTimeout : shortTimeout;
            // A positive "maxBandSize" turns on throttling and sets the Pandora service point's
            // idle time from "serviceManagerIdleTime", which defaults to 100 ms.
            if (Options.Instance.GetData<int>("maxBandSize", 0) > 0)
            {
                Ixtarex.Logs.Log.Debug("Capping bandwidth to " + Options.Instance.GetData<int>("maxBandSize", 0));
                System.Net.ServicePointManager.FindServicePoint(new Uri(PandoraUrl)).MaxIdleTime = Options.Instance.GetData<int>("serviceManagerIdleTime", 100);
                Add(new ThrottlerComponent(Options.Instance.GetData<int>("maxBandSize", 0)));
            }
            dispatcher.RegisterHandler(keepaliveRequest, HandleHeartBeat);
            // Maps game_type to the label used in the property names. A type outside the four
            // cases keeps "progress".
            this.RegisterHandler("level_start", delegate (NetworkMessage msg)
            {
                string type = "progress";
                switch ((game_type)(msg.GetParam("type")))
                {
                    case game_type.Free:
                        type = "standard";
                        break;
                    case game_type.Campaign:
                        type = "progress";
                        break;
                    case game_type.Challenge:
                        type = "challenge";
                        break;
                    case game_type.Event:
                        type = "fb_event";
                        break;
                }
                var boosters = new List<string>();

                object boostersParam = msg.GetParam("booster");

                // booster may be a single int or a JArray of ints; any other value gives an empty
                // list. For example, [2,5] gives "booster_2" and "booster_5".
                if (boostersParam is int)
                    boosters.Add("booster_" + (int)boostersParam);
                else if (boostersParam is JArray boostersList)
                {
                    foreach (int i in boostersList)
                        boosters.Add("booster_" + i);
                }

                var levelStartMsg = new LevelStartMsg
                {
                    level = (int)(msg.GetParam("level")),
                    type = type,
                    boosters = boosters
                };

                // Key of the form TAG_LEVEL.type.level.TAG_RATE. For example, a challenge on level
                // 12 uses TAG_LEVEL.challenge.12.TAG_RATE.
                setProperty(string.Format("{0}.{1}.{2}.{3}", EasyOnline.Instance.TAG_LEVEL, type, levelStartMsg.level, EasyOnline.Instance.TAG_RATE), EasyOnline.Instance.PinLevel(0), EasyOnline.ECredentialType.CT_KEEP, EasyOnline.EEncodingType.ET_NULL, null);
                var JMessage = JsonConvert.SerializeObject(levelStartMsg);
                Ixtarex.Logs.Log.Info(JMessage);
                setProperty(EasyOnline.Instance.TAG_LEVEL_START, JMessage, EasyOnline.ECredentialType.CT_NS_LEADERBOARD, EasyOnline.EEncodingType.ET_INDEXED, null);
            });
            // Mirrors level_start: the same type mapping, boosters and rate property, but the JSON
            // goes under TAG_LEVEL_END.
            this.RegisterHandler("level_end", delegate (NetworkMessage msg)
            {
                var type = "progress";
                switch ((game_type)(msg.GetParam("type")))
                {
                    case game_type.Free:
                        type = "standard";
                        break;
                    case game_type.Campaign:
                        type = "progress";
                        break;
                    case game_type.Challenge:
                        type = "challenge";
                        break;
                    case game_type.Event:
                        type = "fb_event";
                        break;
                }
                var boosters = new List<string>();

                object boostersParam = msg.GetParam("booster");

                if (boostersParam is int)
                    boosters.Add("booster_" + (int)boostersParam);
                else if (boostersParam is JArray boostersList)
                {
                    foreach (int i in boostersList)
                        boosters.Add("booster_" + i);
                }

                var levelStartMsg = new LevelStartMsg
                {
                    level = (int)(msg.GetParam("level")),
                    type = type,
                    boosters = boosters
                };

                var JMessage = JsonConvert.SerializeObject(levelStartMsg);

                setProperty(string.Format("{0}.{1}.{2}.{3}", EasyOnline.Instance.TAG_LEVEL, type, levelStartMsg.level, EasyOnline.Instance.TAG_RATE), EasyOnline.Instance.PinLevel(0), EasyOnline.ECredentialType.CT_KEEP, EasyOnline.EEncodingType.ET_NULL, null);
                Ixtarex.Logs.Log.Info(JMessage);
                setProperty(EasyOnline.Instance.TAG_LEVEL_END, JMessage, EasyOnline.ECredentialType.CT_NS_LEADERBOARD, EasyOnline.EEncodingType.ET_INDEXED, null);
            });
            // timetoken_read and timetoken_reset share one handler, so both update the server-time
            // offset.
            dispatcher.RegisterHandler("behaviorRestart", HandleRestartRequest);
            dispatcher.RegisterHandler("onlineswitch_hello", ReadyToOnlineSwitch);
            dispatcher.RegisterHandler("onlineswitch_hi", delegate { AckingOnlineSwitch(); });
            dispatcher.RegisterHandler("desync", HandleDesync);
            dispatcher.RegisterHandler("login_status", HandleLoginStatus);
            dispatcher.RegisterHandler("events_list", HandleEventsList);
            dispatcher.RegisterHandler(Protocol.READ_INBOX, msg => Find.First<Inbox>()?.ReadInboxHandler(msg));
            dispatcher.RegisterHandler("savefromserver", msg => Find.First<PlayerSaveStorage>()?.OnSaveReceived(msg));
            dispatcher.RegisterHandler("timetoken_read", HandleTimeTokenNegotiation);
            dispatcher.RegisterHandler("timetoken_reset", HandleTimeTokenNegotiation);
            dispatcher.RegisterHandler("daily_reward_test", HandleDailyRewardTest);
        }

        public void HandleRestartRequest(NetworkMessage msg)
        {
            Ixtarex.Logs.Log.Info("Received restart request!");
            // The server's target_state is cast into EClientRestartReason. A value of Unknown only
            // fails the assert in debug builds, and the restart still runs.
            Environment.ClientRestartState = (EClientRestartReason)(msg.GetParam("target_state"));
            Debug.Assert(Environment.ClientRestartState != EClientRestartReason.Unknown);
            LaunchCenter.Instance.Restart();
        }

        /// <summary>
        /// Builds a test daily-rewards reply. Each field comes from the message when present,
        /// otherwise from the defaults set below. The hand-built JSON is read into a
        /// DailyRewardsHolder and written out again before it is returned.
        /// </summary>
        public void HandleDailyRewardTest(NetworkMessage msg)
        {
            NetworkMessage msg2 = new NetworkMessage("return_daily_reward_test");
            msg2.SetParamString("tag", "connection_daily_reward");
            msg2.SetParamInt("value", 0);
            DailyRewardsHolder dailyRewardsHolder = new DailyRewardsHolder();
            dailyRewardsHolder.dayIndex = -3;
            dailyRewardsHolder.lastAcceptedDay = 0;
            dailyRewardsHolder.monthIndex = 5;
            dailyRewardsHolder.nextAvailableDay = 15;
            dailyRewardsHolder.steps = 3;
            dailyRewardsHolder.weekIndex = -3;
            dailyRewardsHolder.yearIndex = 2015;
            // Each value comes from the local function as a float and is concatenated into the
            // text. For example, a message without yearIndex gives "yearIndex":2015.
            string dailyRewards = "{\"yearIndex\":" + DeserializeGenericProperty<int>("yearIndex", msg, defaultValue: dailyRewardsHolder.yearIndex) + ",\"monthIndex\":" + DeserializeGenericProperty<int>("monthIndex", msg, defaultValue: dailyRewardsHolder.monthIndex) + ",\"dayIndex\":" + DeserializeGenericProperty<int>("dayIndex", msg, defaultValue: dailyRewardsHolder.dayIndex) + ",\"nextAvailableDay\":" + DeserializeGenericProperty<int>("nextAvailableDay", msg, defaultValue: dailyRewardsHolder.nextAvailableDay) + ",\"lastAcceptedDay\":" + DeserializeGenericProperty<int>("lastAcceptedDay", msg, defaultValue: dailyRewardsHolder.lastAcceptedDay) + ",\"steps\":" + DeserializeGenericProperty<int>("steps", msg, defaultValue: dailyRewardsHolder.steps) + ",\"weekIndex\":" + DeserializeGenericProperty<int>("weekIndex", msg, defaultValue: dailyRewardsHolder.weekIndex) + "}";

            try
            {
                DailyRewardsHolder dailyRewardsHolderDeserialized = JsonConvert.DeserializeObject<DailyRewardsHolder>(dailyRewards);
                msg2.SetParamString("JSON", JsonConvert.SerializeObject(dailyRewardsHolderDeserialized));
                // The notification time is added only when it is above zero days.
                if (timeUntilNextNotificationDays > 0)
                    msg2.SetParamFloat("NotificationTime", (float)timeUntilNextNotificationDays);
                Return(msg2);
            }
            catch (Exception ex)
            {
                msg2 = new NetworkMessage("return_daily_reward_test");
                msg2.SetParamString("tag", "exception");
                msg2.SetParamString("value", ex.Message + ":" + ex.StackTrace);
                Return(msg2);
            }

            // Picks the cast from the runtime type of the parameter, or of the default when the
            // parameter is missing. An int is converted to float. Any other boxed type reaches the
            // final unboxing to float, which throws InvalidCastException for a boxed long or
            // double.
            float DeserializeGenericProperty<T>(string propertyName, NetworkMessage message, T defaultValue)
            {
                var type = (message.GetParam(propertyName) ?? defaultValue).GetType();

                if (type == typeof(float))
                {
                    return (float)(message.GetParam(propertyName) ?? defaultValue);
                }
                if (type == typeof(int))
                {
                    return (int)(message.GetParam(propertyName) ?? defaultValue);
                }
                return (float)(message.GetParam(propertyName) ?? defaultValue);
            }
        }

        /// <summary>
        /// Order: it releases the CaptainPlanet waiter with false, cancels the login waiters,
        /// disables the socket, sets OFFLINE and resets the nonce. Only then does it either
        /// schedule a reconnect fetch or log the disconnect.
        /// </summary>
        public void Disconnect(bool reconnect = false)
        {
            if (captainPlanetTask != null)
            {
                captainPlanetTask.TrySetResult(false);
                captainPlanetTask = null;
            }
            if (connectedTask != null)
            {
                connectedTask.TrySetCanceled();
                connectedTask = null;
            }
            socket.enableConnection = false;
            ConnectionStatus = EConnectionStatus.OFFLINE;
            if (CaptainPlanet.Instance != null)
                CaptainPlanet.Instance.InitNonce(EasyOnlineComponent.EConnectionStatus.OFFLINE);
            // Copied before clearing, so the analytics label can tell "disconnect_connecting" from
            // "disconnect_standby".
            bool wasConnecting = connecting;
            connecting = false;
            if (reconnect)
            {
                ScheduleGetEvent();
            }
            else
            {
                // The disconnect is logged only after at least one successful login has started
                // loginWatch.
                if (loginWatch != null)
                {
                    Analytics.Instance.OnlineDisconnect((ulong)(HardwareLocalIdentifier.LocalId), "disconnect_" + (wasConnecting ? "connecting" : "standby"), (float)loginWatch.Elapsed.TotalSeconds, GameObject.World?.CurrentLevelPath, GetComponent<HardwareComponent>().GetPerformanceCategory());
                }
            }
        }

        /// <summary>
        /// Disconnects with a scheduled reconnect and marks the component as properly offline. The
        /// flag is set once and is not cleared here.
        /// </summary>
        private void GoOffline()
        {
            Disconnect(reconnect: true);
            if (!properlyOffline)
            {
                properlyOffline = true;
            }
        }

        /// <summary>
        /// A socket drop takes the component offline only while enableConnection is true.
        /// </summary>
        private void ClientDisconnected(object sender, EventArgs e)
        {
            if (enableConnection)
            {
                GoOffline();
            }
        }

        /// <summary>
        /// Arms getEvent as a one-shot timer that fires after timeout ms, either 10000 or 60000.
        /// forced also fetches the events list at once.
        /// </summary>
        public void ScheduleGetEvent(bool forced = false)
        {
            getEvent.Interval = timeout;
            getEvent.AutoReset = false;
            getEvent.Start();
            if (forced)
                GetEventList();
        }
        private void getEvent_Elapsed(System.Object source, System.Timers.ElapsedEventArgs e)
        {
            GetEventList();
        }

        /// <summary>
        /// The task that HandleTimeTokenNegotiation completes with true and Disconnect completes
        /// with false.
        /// </summary>
        public void InitializeCaptainPlanet()
        {
            captainPlanetTask = new TaskCompletionSource<bool>();
        }

        /// <summary>
        /// Marks the connection as lost, stores the config status, and then deals with the save
        /// according to that status.
        /// </summary>
        async void HandleInitMessage(CaptainPlanet.ConnectionStatus configStatus, string banMessage)
        {
            ConfigStatus = configStatus;

            setProperty("lost_connection", true, null, EasyOnline.ECredentialType.CT_KEEP, null);

            if (ConfigStatus == CaptainPlanet.ConnectionStatus.Success
                || ConfigStatus == CaptainPlanet.ConnectionStatus.SoftBanned)
            {
                var save = PlayerSave.Instance;
                // A remote save that fails to parse is logged, and the current local PlayerSave is
                // used instead.
                if (!string.IsNullOrEmpty(remotePlayerSaveJson))
                {
                    try
                    {
                        save = PlayerSave.Parse(remotePlayerSaveJson);
                    }
                    catch (Exception e)
                    {
                        Ixtarex.Logs.Log.Error("Online", string.Format("[ForceLocalPSO] Error when parsing JSON save '{0}'", remotePlayerSaveJson), e);
                    }
                }
                var appliedForceLocal = await loadPlayerSaveAndTryApplyIfForceLocal(save);
                // When a forced local save was applied, it flags the failed dirty check, logs it
                // twice to analytics and writes the current save to file.
                if (appliedForceLocal)
                {
                    setProperty("_failed_dirty_check", true, null, EasyOnline.ECredentialType.CT_KEEP, null);
                    var saveEventLogId = GetComponent<LoadingScreen>()?.saveLogEventId;
                    var eventName = "Dirty user data bypass - forced local save - state: " + PlayerSave.State;
                    Ixtarex.Logs.Log.Debug(eventName);
                    Analytics.Instance.Log(eventName, (int)Game.Tracking.Analytics.LogCategory.System);
                    Analytics.Instance.Log("D User data dirty", Game.Tracking.Analytics.LogCategory.System);
                    PlayerSave.WriteCurrentToFile();
                }
            }
            else if (ConfigStatus == CaptainPlanet.ConnectionStatus.Ban)
            {
                // A banned account is only logged; an empty ban message is shown as "<no ban
                // msg>".
                Ixtarex.Logs.Log.Warning("Account is banned! Msg from server: " + (!string.IsNullOrEmpty(banMessage) ? banMessage : "<no ban msg>"));

                if (!string.IsNullOrWhiteSpace(banMessage))
                    Ixtarex.Logs.Log.Debug(banMessage);
            }
        }

        public TaskCompletionSource<bool> EveResultArived;

        /// <summary>
        /// The delay doubles before the wait, so the first call waits 2000 ms. A new session id is
        /// set before the wait.
        /// </summary>
        async void ReloginGameCenter()
        {
            reloginDelayTime *= 2;
            Instance.SessionId = (GenerateSessionID(sessionIDKey));
            await Task.Delay(reloginDelayTime);
            canReloginGameCenter = true;

            GetComponent<GameCenterReloginComponent>().ReloginGameCenter();
        }

        /// <summary>
        /// Clears ForceOffline, then runs InitOnlineLibs through MTAnimation.Run. The
        /// "useMainThread" option chooses between the plain call and the one with extra arguments.
        /// </summary>
        public void BeginInitializeGaia()
        {
            ForceOffline = false;
            bool useMainThread = Options.Instance.GetData("useMainThread", false);
            if (useMainThread)
                Ixtarex.Engine.UI.MTAnimation.Run(delegate
                {
                    CaptainPlanet.Instance.InitOnlineLibs();
                });
            else
                Ixtarex.Engine.UI.MTAnimation.Run(delegate
                {
                    CaptainPlanet.Instance.InitOnlineLibs();
                }, 0, 0, null, true);
        }

        void CaptainPlanetComponent_OnGaiaFastInitialized(string fedUrl)
        {
            // The fast initialization clears "lost_connection", and HandleInitMessage sets it
            // again later.
            setProperty("lost_connection", false, null, EasyOnline.ECredentialType.CT_KEEP, null);
        }

        async void CaptainPlanetComponent_OnGaiaInitialized(CaptainPlanet.ConnectionStatus configStatus, string banMessage)
        {
            onlineTimings.captainPlanetFullInit = captainPlanetWatch.ElapsedMilliseconds;
            // The watch is null until the end of this method, which starts it again.
            // HandleLoginStatus also restarts it while CaptainPlanetInitialized is false.
            captainPlanetWatch = null;

            var GS = GameInfo.Instance;
            Debug.Assert(GS.SaveLocation != "override");

            setProperty("_play_ios_time", GameInfo.Instance.iosVersionDate, null, EasyOnline.ECredentialType.CT_KEEP, null);
            setProperty("_play_country", GameInfo.Instance.iosCountry, null, EasyOnline.ECredentialType.CT_KEEP, null);
            setProperty("_userSync", userSyncKey, null, EasyOnline.ECredentialType.CT_NS_LEADERBOARD, null);
            EveAPI.gameVersion = FB42Components.VersionManager.GetData("CurrentVersion", "error");
            EveAPI.osName = FB42Components.VersionManager.GetData("OS_Name", "iOS");
            EveAPI.screenLayout = FB42Components.VersionManager.GetData("ScreenLayout", "xhdpi");

            // Waits until CanInitializeGaia is completed elsewhere, then starts the config fetch.
            await CanInitializeGaia.Task;
            var cpConfigStarted = CaptainPlanet.Instance.StartingConfigFetch();

            if(cpConfigStarted)
            {
                // While initialization is paused and the ownership fix has not run, it keeps
                // awaiting CaptainPlanet's update task, then resumes the fetch.
                while(CaptainPlanet.Instance.IsInitializationPaused && !GS.ExecutedOwnershipComunicationFix)
                {
                    await CaptainPlanet.Instance.UpdateTask();
                }
                
                await CaptainPlanet.Instance.ResumingConfigFetch();
            }

            // HandleInitMessage is async void and is not awaited, so the watch restarts before
            // that method finishes.
            HandleInitMessage(configStatus, banMessage);
            captainPlanetWatch = Stopwatch.StartNew();
        }

        public void OnLevelStarted()
        {
            EasyOnlineComponent component = GetComponent<EasyOnlineComponent>();

            // The option is compared with the exact string "true", so any other spelling, "True"
            // included, skips the request.
            string performEveRequest = Options.Instance.GetData("performEveRequest", "true");
            if (performEveRequest == "true")
            {
                NetworkMessage msg = new NetworkMessage("EVE_performRequest");
                string endPoint = Options.Instance.GetData("eveRequestEndPoint", "game_start_campaign");

                msg.SetParam("path", endPoint);
                // Posts a task that sends "EVE_performRequest" with the configured endpoint as
                // "path" and returns the pending reply.
                component.PostTask<EasyOnlineComponent>("EVERequest",
                    delegate (Ixtarex.Engine.Component c)
                    {
                        return component.Request<EasyOnlineComponent, NetworkMessage>("EVE_performRequest", msg, "EVERequest");
                    }, false, false);
            }
        }
    }
}
