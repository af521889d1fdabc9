using Game.Components;
using System;
using System.Collections.Generic;
using Game.SocialEvents.Rewarding;
using Game.SocialEvents.Scoring;
using Ixtarex.Engine;
using Ixtarex.Aspects;
using Ixtarex.Logs;
using Ixtarex.Util;
using Game.Maps;
using Game.Scripts.Events;
using System.Reactive.Linq;
using Game.Tracking;
using Ixtarex.Sequences;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using static Game.Tracking.GameTrackingComponent;

namespace Game.SocialEvents
{
    /// <summary>
    /// Base for timed events. Init fills it from one server JSON object, and subclasses supply
    /// scoring, rewarding, progress copying and tracking values.
    /// </summary>
    public abstract class SocialEvent
    {
        public const string k_Addons = "Addons";
        public const string k_EventId = "Id";
        public const string k_EventType = "Type";
        public const string k_Rewarding = "Rewarding";
        public const string k_Scoring = "Scoring";
        public const string k_Version = "Version";

        [JsonProperty(k_EventId)]
        public string Id { get; private set; }

        [JsonProperty(k_EventType)]
        public string EventType { get; private set; }

        [JsonProperty(k_Version)]
        public int? Version { get; private set; }

        [JsonProperty(k_Addons)]
        public string Addons { get; private set; }

        public string Name { get; private set; }

        public bool CanAutoParticipate { get; private set; }

        public bool IsOfflineEvent { get; private set; }

        public bool IsClanEvent { get; private set; }

        public string Status { get; private set; }

        /// <summary>
        /// Where the event's own run is: its rewarding sets it as the event starts and stops.
        /// </summary>
        public SocialEventState State { get; internal set; }

        [JsonProperty]
        [EventTuning("_tag", SEMTemplateAttribute.EventTemplateType.PlainText, null, null)]
        public string Tag { get; private set; }

        [JsonProperty]
        public DateTimeOffset StartTime { get; private set; }

        [JsonProperty]
        public DateTimeOffset EndTime { get; private set; }

        /// <summary>
        /// The rewarding that took this event in its OnInit.
        /// </summary>
        public EventRewarding EventRewarding { get; internal set; }

        public SocialEventUIData UIData { get; } = new SocialEventUIData();

        public bool IsValid { get; internal set; }

        /// <summary>
        /// The server JSON the event was built from; the SEM saves it back as the event's JSON.
        /// </summary>
        public JToken OriginToken { get; private set; }

        /// <summary>
        /// The event's Id, under the names the SEM keys its server content and its saved events by.
        /// </summary>
        public string ContentId => Id;
        public string OfflineId => Id;

        /// <summary>
        /// The game's event manager, whose level and board events the scorings listen to.
        /// </summary>
        public EventManager EventManager => Find.First<EventManager>();

        /// <summary>
        /// Each finished level; Success tells whether it was won.
        /// </summary>
        public IObservable<LevelFinishedEventArgs> LevelComplete => EventManager.WhenLevelFinished;

        public IObservable<bool> Success => LevelComplete.Select(args => args.Success);

        /// <summary>
        /// Both bounds are strict. At exactly StartTime the event is not started yet, and at
        /// exactly EndTime it is not yet expired.
        /// </summary>
        public bool IsActive => !IsExpired && IsStarted && IsValid;
        public bool IsExpired => Now > EndTime;
        public bool IsStarted => Now > StartTime;

        public abstract int RequiredLevel { get; }

        private DateTimeOffset Now
        {
            get
            {
                // DateTimeOffset comparisons use the UTC instant, so changing the offset to
                // StartTime's does not change IsStarted or IsExpired.
                return DateTimeOffset.UtcNow.ToOffset(StartTime.Offset);
            }
        }

        private bool hasAllIrisAsset;

        public abstract EventScoring GetScoring();
        public abstract EventRewarding GetRewarding();
        internal abstract void CopyProgressFrom(SocialEvent other);
        internal virtual IncomeSource GetTrackingIncomeSource() => default;
        internal virtual TleType GetTrackingTleType() => default;

        /// <summary>
        /// Id and Type must be present, because Value on a missing key throws. Version and Addons
        /// are optional and stay null when absent or null (as a saved event writes them).
        /// </summary>
        internal void Init(JToken eventJson)
        {
            OriginToken = eventJson;
            Id = eventJson[k_EventId].Value<string>();
            EventType = eventJson[k_EventType].Value<string>();
            Version = eventJson[k_Version]?.Value<int?>();
            Addons = eventJson[k_Addons]?.Value<string>();

            // This has to run before the Tag check and ReadTemplate, because both read Tag, which
            // is set here from the full event JSON.
            EventTuned.DeserializeObject(this, eventJson.ToString(Formatting.None));

            if (string.IsNullOrEmpty(Tag))
            {
                Log.Error($"Event {Id}'s Tag is not set by server");
            }

            ReadTournament(eventJson["Tournament"]);
            ReadTemplate(eventJson["Template"]);

            // The scoring and the rewarding read the same event JSON, and all three read their tunings
            // from its EventTunings. An event read so is valid until the SEM invalidates it.
            GetScoring().OnInit(this, eventJson);
            GetRewarding().OnInit(this, eventJson);
            foreach (object tuned in new object[] { this, GetScoring(), GetRewarding() })
                TemplateReaders.TemplateReader.Read(eventJson["EventTunings"], tuned, "EventTunings");
            IsValid = true;

            // Runs last so subclasses see every field already filled.
            OnInit();
        }

        internal void Invalidate()
        {
            IsValid = false;
        }

        private void ReadTournament(JToken tournament)
        {
        }

        /// <summary>
        /// Does nothing without a non-empty TemplateId. Global is stored under LanguageCode.None,
        /// then each Locals entry under its own language. When Locals is missing, no per-language
        /// entries are added.
        /// </summary>
        private void ReadTemplate(JToken template)
        {
            if (template != null)
            {
                string templateId = template["TemplateId"]?.Value<string>();

                if (!string.IsNullOrEmpty(templateId))
                {
                    EventTuned.DeserializeTemplate(Tag, templateId, template["Global"], LanguageCode.None);

                    foreach (KeyValuePair<LanguageCode, JToken> item in template["Locals"]?.ToObject<Dictionary<LanguageCode, JToken>>() ?? new Dictionary<LanguageCode, JToken>())
                    {
                        EventTuned.DeserializeTemplate(Tag, templateId, item.Value, item.Key);
                    }
                }
            }
        }

        internal void OnStart()
        {
            // Queues a state check (the check itself runs from the SEM event queue) and starts the
            // event's scoring and rewarding.
            Find.First<SEMComponent>().EventQueue.Add(SEMComponent.k_EventCheckStateEvent);
            GetScoring().OnStart();
            GetRewarding().OnStart();
        }

        internal void OnStop()
        {
            // Reports the end and stops the event's scoring and rewarding, as OnStart starts them.
            SendConnectionEventStateChanged();
            GetScoring().OnStop();
            GetRewarding().OnStop();
        }

        private void SendConnectionEventStateChanged()
        {
            Log.Debug("Sam Lee - Send state Event " + Tag);
            // Reported as "offline" when the connection is offline, otherwise "end". The start is
            // sent as StartTime.Ticks.
            string connection_status = "end";
            if (Game.Connection.Check() == NetworkConnection.None)
            {
                connection_status = "offline";
            }
            else
            {
                connection_status = "end";
            }
            GameTrackingComponent targetEvent = Find.First<Game.Tracking.GameTrackingComponent>();
            targetEvent.TrackEventState(Id, Tag, GetTrackingIncomeSource(), GetTrackingTleType(), this.StartTime.Ticks, connection_status);
        }

        /// <summary>
        /// Downloads only when the last queued bundle belongs to another event and this instance
        /// has not finished a download. Otherwise it returns true without downloading.
        /// </summary>
        internal async System.Threading.Tasks.Task<bool> DownloadIrisAssetAsync()
        {
            var lastBundle = Find.First<SEMComponent>().GetLast<IrisBundleDLC>();
            if ((lastBundle == null || lastBundle.evt.Id != Id) && !hasAllIrisAsset)
            {
                var Component = new IrisBundleDLC(this);

                // Only NOT_DOWNLOADED is moved to DOWNLOADING; any other state is kept as it is.
                if (Component.State == DLCBase.DLCState.NOT_DOWNLOADED)
                {
                    Component.State = DLCBase.DLCState.DOWNLOADING;
                }

                await GameUtils.DownloadBundleSyncWithConfirmDialog(Component);
                if (IrisBundleDLC.FastIsDone)
                {
                    hasAllIrisAsset = true;
                    // FastIsDone is static, so it is reset here to keep it from counting as
                    // success for the next download.
                    IrisBundleDLC.FastIsDone = false;
                    return true;
                }
                return false;
            }
            else
            {
                if (lastBundle != null && lastBundle.evt.Id == Id)
                {
                    Log.Error("already has config for last event" + Id);
                }
                return true;
            }
        }

        /// <summary>
        /// Opens the event scene only after the art is available, and passes the current map
        /// screenshot to the boss gameplay component for that scene.
        /// </summary>
        public async void RequestDLCToDownload()
        {
            if (!await DownloadIrisAssetAsync())
            {
                return;
            }

            Texture ScreenShot = Find.First<MapManager>().GetScreenShot();
            var Component = Find.First<Game.Boss.BossEventGameplayComponent>();
            Component.IrisData.LastScreenShot = ScreenShot;
            DataCenter.Set(Component);
            SequenceHelper.TriggerNode(Constant.TRIGGER_OPEN_EVENT_TIME_HERO_SCENE, null, null);
        }

        /// <summary>
        /// Reads events as the server sends them, each as the class its Type names.
        /// </summary>
        internal static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings { Converters = { new Game.Utils.JsonConverters.SocialEventConverter() } });

        /// <summary>
        /// Makes the event of this Id afresh from the SEM's current server JSON.
        /// </summary>
        public static SocialEvent Get(string id) => Find.First<SEMComponent>().EventsJson[id].ToObject<SocialEvent>(Serializer);

        /// <summary>
        /// Events are the same event when they have the same OfflineId; the SEM compares the
        /// server's list with its saved events so.
        /// </summary>
        public override bool Equals(object obj) => obj is SocialEvent other && other.OfflineId == OfflineId;

        public override int GetHashCode() => OfflineId?.GetHashCode() ?? 0;

        /// <summary>
        /// A shallow copy: it shares its scoring and rewarding with this event.
        /// </summary>
        public T Clone<T>() where T : SocialEvent => (T)MemberwiseClone();

        public bool IsContentAvailable => hasAllIrisAsset;

        internal void Participate() => State = SocialEventState.Active;

        internal void Postpone() => State = SocialEventState.Postponed;

        /// <summary>
        /// Ended before the given time back from now (the SEM passes the time since local midnight).
        /// </summary>
        internal bool HasEnded(TimeSpan maxElapsedTime) => Now - maxElapsedTime > EndTime;

        internal bool HasEndedNextDay() => GetType().Name.StartsWith("NextDayEvent") && IsExpired;

        /// <summary>
        /// Fills the rewarding with the progress saved for this event.
        /// </summary>
        internal void LoadData() => EventRewarding?.LoadData();

        protected virtual void OnInit()
        {

        }

        /// <summary>
        /// A saved copy of an event that has ended is of no more use.
        /// </summary>
        public bool IsIrrelevantCache => IsExpired;

        public enum EActiveState
        {
            INACTIVE,
            ACTIVE,
            FINISHED,
        }

        /// <summary>
        /// ACTIVE while IsActive, FINISHED once expired, INACTIVE before the start or while invalid.
        /// </summary>
        public EActiveState ActiveState => IsActive ? EActiveState.ACTIVE : IsExpired ? EActiveState.FINISHED : EActiveState.INACTIVE;
    }
}
