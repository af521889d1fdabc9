/*
 * Keeps event data as JSON text so that events can still be shown without a connection.
 * OnGaiaInitialized stores the "DATA_EVENT" config string in EventData when the library or
 * connection is offline, and clears it when the connection is online or there is an external
 * communication error. GetEvent chooses a source by connection status. It merges client cache data
 * with remembered events and writes the result back into EventData, or it resets events in the
 * first SEMComponent from server defaults. While offline, GetEvent uses EventData only if an
 * earlier call has already filled it.
 */
using Game.Components;
using System.Collections.Generic;
using Game.Online;
using Ixtarex.Aspects;
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;
using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Game.SocialEvents
{
    /// <summary>
    /// When do not have connection
    /// </summary>
    [Ixtarex.Engine.Component("Online/EventOfflineHandle")]
    [FastAccess]
    public class EventOfflineHandle : Ixtarex.Engine.Component
    {
        /// <summary>
        /// JSON object text mapping event ids to event data. Null means nothing is stored, and
        /// offline GetEvent then returns without changes.
        /// </summary>
        public string EventData
        {
            get;
            private set;
        } = null;
        /// <summary>
        /// Events parsed from EventData during the previous cache merge. Any entry missing from the
        /// next cache object is copied back into it, so events survive between calls.
        /// </summary>
        private Dictionary<string, JToken> tempEventActiveList = null;
        

        protected override void OnCreate()
        {
        }

        /// <summary>
        /// The offline test comes first, so LIB_OFFLINE or an OFFLINE connection wins even if
        /// another branch would also match.
        /// </summary>
        public void OnGaiaInitialized(CaptainPlanet.ConnectionStatus configStatus, string message)
        {
            if (configStatus == CaptainPlanet.ConnectionStatus.LIB_OFFLINE ||
                Connection.GetInstance().Status() ==
                (int)Connection.ConnectionStatus.OFFLINE)
            {

                // Filled only once. Text already rebuilt by GetEvent is not replaced by the raw
                // config.
                if (EventData == null)
                {
                    string config = Connection.GetInstance().ConfigManager.GetConfigAsString("DATA_EVENT");
                    EventData = config;
                }
            }
            else if(Connection.GetInstance().Status() ==
                (int) Connection.ConnectionStatus.ONLINE )
            {
                // Online drops the offline copy, so later reads come from the client or the
                // config.
                EventData = null;
            }
            else if(configStatus == CaptainPlanet.ConnectionStatus.EXTERNAL_COMMUNICATION_ERROR)
            {
                EventData = null;
            }
        }

        public void GetEvent()
        {
            ConnectionHandler connection = Connection.GetInstance();
            Connection.ConnectionStatus status = (Connection.ConnectionStatus)Connection.GetInstance().Status();
            JToken gaiaCacheObject = null;
            JToken defaultServer = null;
            // Online reads the client cache only when Gaia is initialized and the last config
            // status is LIB_ONLINE. Otherwise it uses the config defaults.
            if (status == Connection.ConnectionStatus.ONLINE)
            {
                if (Connection.GetInstance().IsGaiaInitialized())
                {
                    if (Connection.GetInstance().GetLastConfigStatus() == CaptainPlanet.ConnectionStatus.LIB_ONLINE)
                    {
                        gaiaCacheObject = connection.Client.Get("DATA_EVENT");} else
                        {
                            // The config string becomes a string token here and is parsed as JSON
                            // further down.
                            defaultServer = connection.ConfigManager.GetConfigAsString("DATA_EVENT");
                        }
                }
                else
                    defaultServer = connection.ConfigManager.GetConfigAsString("DATA_EVENT");
            }
            else if (status == Connection.ConnectionStatus.OFFLINE)
            {
                // The client value works as a marker here. Only the string "DATA_EVENT_COMPLETED"
                // lets the saved EventData be used as the cache object.
                gaiaCacheObject = connection.Client.Get("DATA_EVENT");
                if (gaiaCacheObject != null)
                {
                    if (gaiaCacheObject.ToObject<string>() != "DATA_EVENT_COMPLETED")
                    {
                        EventData = null;
                        gaiaCacheObject = null;
                    }
                    else if(EventData!=null)
                        gaiaCacheObject = JsonConvert.DeserializeObject<JToken>(this.EventData);
                    else
                        gaiaCacheObject = null;

                }
            }
            else if (status == Connection.ConnectionStatus.NOT_SET)
            {
                // Connection status is not known yet, so nothing is loaded or cleared.
                return;
            }

            // Example: offline without the completed marker, both sources are null and nothing
            // changes.
            if (gaiaCacheObject == null && defaultServer == null)
                return;
            if (defaultServer != null)
            {
                // Config values arrive as JSON text inside a string token, so they are parsed into
                // an object before use.
                if(defaultServer.Type == JTokenType.String)
                {
                    defaultServer = JsonConvert.DeserializeObject<JToken>(defaultServer.ToString());
                }
            }
            if (defaultServer == null)
            {
                if (gaiaCacheObject != null)
                {
                    var eventj = gaiaCacheObject.ToObject<Dictionary<string, JToken>>();
                    // Events kept from the previous call are added only where the new cache has no
                    // entry with the same id.
                    if (tempEventActiveList != null && tempEventActiveList.Count > 0 )
                    {
                        foreach (var a in tempEventActiveList)
                        {
                            if (!eventj.ContainsKey(a.Key))
                            {
                                eventj[a.Key] = a.Value;
                            }
                        }
                    }
                    // Note the order: tempEventActiveList is reloaded only after it has been
                    // merged, so the next call sees the events stored before this rebuild.
                    if (this.EventData != null)
                        tempEventActiveList = JsonConvert.DeserializeObject<Dictionary<string, JToken>>(this.EventData);
                    else
                        tempEventActiveList = new Dictionary<string, JToken>();

                    foreach (var a in tempEventActiveList)
                    {
                        if (eventj.ContainsKey(a.Key))
                            continue;
                        var ev = new Dictionary<string, JToken>();
                        // Each event missing from the cache is wrapped under a key of "TME_" plus
                        // its StartTime (epoch seconds, parsed as ulong) formatted as yyyyMMdd. A
                        // missing or non-numeric StartTime makes ulong.Parse throw.
                        ev.Add(("TME_" + DateTimeHelper.EpochSecondToDateTime(ulong.Parse(a.Value["StartTime"].ToString())).ToString("yyyyMMdd")), a.Value);
                        eventj.Add(a.Key, JToken.FromObject(ev));
                    }

                    // The merged result becomes the new EventData, and the active events held by
                    // the first SEMComponent are cleared.
                    EventData = JsonConvert.SerializeObject(eventj);
                    Find.First<SEMComponent>().ClearActiveEvent();
                }
            }
            else
            {
                // Server defaults map each event id to a dictionary. Entries with a null value are
                // skipped in both passes.
                var eventj = defaultServer.ToObject<Dictionary<string, Dictionary<string, JToken>>>();
                
                
                foreach (var a in eventj)
                {
                    var ev = a.Value;
                    if (ev == null)
                    {
                        continue;
                    }
                    SEMComponent semComponent = Find.First<SEMComponent>();
                    // CurrentConfig is JSON that maps a path to JSON text of event ids. The loop
                    // picks the first path whose events contain this id; if none does, path stays
                    // empty.
                    Dictionary<string, JToken> key = JsonConvert.DeserializeObject<Dictionary<string,JToken>>(semComponent.CurrentConfig);
                    
                    if (key == null || key.Count <= 0)
                        continue;
                    Dictionary<string, JToken> value = null;
                    string path = "";
                    foreach (var b in key)
                    {
                      value = JsonConvert.DeserializeObject<Dictionary<string, JToken>>(b.Value.ToString());
                      if (value.ContainsKey(a.Key))
                      {
                          path = b.Key;
                          break;
                      }
                    }
                    // Called even when no path matched, with an empty path.
                    Find.First<SEMComponent>().ClearEventActive(path, a.Key);
                }
                eventj = defaultServer.ToObject<Dictionary<string, Dictionary<string, JToken>>>();

                // Second pass: for each non-null event, active events are cleared and
                // SEMComponent.Init is then called with the event data and "DAILY".
                foreach (var a in eventj)
                {
                    var ev = a.Value;
                    if (ev == null)
                        continue;
                    Find.First<SEMComponent>().ClearActiveEvent();
                    Find.First<SEMComponent>().Init(a.Value, "DAILY");
                }
            }
        }
    }
}
