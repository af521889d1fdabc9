/*
 * Keeps the player's social events in SaveData.OfflineEvents and reports each change through Rx
 * subjects. ReceiveEvents stores the server's event JSON in receivedEvents, then ApplyEvents
 * compares it with the saved events to decide which to add, remove or update, and clears
 * receivedEvents. AddEvent, RemoveEvent and UpdateEvents also keep two side caches, one for
 * postponed events and one for events missing content. ApplyAndCleanupEvents replays the clones
 * AddEvent kept in tempReceivedEvents through the same path, then drops events that have ended by
 * the local and server clocks. Connection status changes from EasyOnlineComponent clear the
 * pending list and ask for the saved online-only events to be checked.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;
using Game.Components;
using Game.Online;
using Game.Rewards;
using Game.SaveData;
using Game.SocialEvents.Rewarding;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Game.SocialEvents
{
    [Component("Online/SEMComponent", true)]
    public class SEMComponent : PermanentComponent<SEMComponentSaveData>, IFastAccess, ISocialEventsService
    {
        public SocialEventState ContestState { get; set; }

        /// <summary>
        /// Each subject here is exposed only as an IObservable; UpdateEvents picks one of the
        /// removed, updated, participated and invalidated subjects per changed event, and
        /// WhenSocialEventStateChanged merges those four.
        /// </summary>
        private readonly Subject<SocialEvent> removedSocialEvent = new Subject<SocialEvent>();

        private readonly Subject<SocialEvent> updatedSocialEvent = new Subject<SocialEvent>();

        private readonly Subject<SocialEvent> participatedSocialEvent = new Subject<SocialEvent>();

        private readonly Subject<SocialEvent> invalidatedSocialEvent = new Subject<SocialEvent>();

        /// <summary>
        /// Fires once for each ReceiveEvents call that is not an error, after the events were
        /// applied.
        /// </summary>
        private readonly Subject<Unit> receivedSocialEvents = new Subject<Unit>();

        private readonly Subject<SocialEvent> contentReady = new Subject<SocialEvent>();

        private readonly Subject<SocialEvent> postponeSocialEvent = new Subject<SocialEvent>();

        private readonly Subject<SocialEvent> reloadSocialEvent = new Subject<SocialEvent>();

        /// <summary>
        /// Fires from OnPostStart, before the offline cleanup and the online-only check run.
        /// </summary>
        private readonly Subject<Unit> onPostStarted = new Subject<Unit>();


        /// <summary>
        /// Events in the Postponed state, keyed by OfflineId; AddToCache fills it, while
        /// CheckPostponedEvents and RemoveFromCache prune it.
        /// </summary>
        private Dictionary<string, SocialEvent> postponedEvents = new Dictionary<string, SocialEvent>();

        /// <summary>
        /// ContentIds, not OfflineIds, of events that are both invalid and lacking content;
        /// MissingContentEvents maps them back through SocialEvent.Get.
        /// </summary>
        private HashSet<string> missingContentEventIds = new HashSet<string>();


        /// <summary>
        /// The pending list to apply, each event with its JSON; StoreEvents, ApplyAndCleanupEvents
        /// or LoadFromLocalStorage fill it, and ApplyEvents reads it and then sets it to null.
        /// </summary>
        private ConcurrentDictionary<SocialEvent, JToken> receivedEvents;

        /// <summary>
        /// Holds clones made by AddEvent, keyed by OfflineId; an event's clone goes when the event is
        /// removed, so ApplyAndCleanupEvents does not bring it back.
        /// </summary>
        private ConcurrentDictionary<string, SocialEvent> tempReceivedEvents = new ConcurrentDictionary<string, SocialEvent>();


        /// <summary>
        /// Read once by ValidateOnlineOnlyEvents and set to null there afterwards.
        /// </summary>
        private SaveData.OnlineOnlySaveData onlineOnlySaveData;

        /// <summary>
        /// Every connection status change sets this flag, and ValidateOnlineOnlyEvents clears it
        /// before doing any work, so each change allows at most one pass.
        /// </summary>
        private bool validateOnlineOnlyEvents;


        /// <summary>
        /// Taken from TimeManager.Instance when saved data are loaded; CleanupEvents reads both
        /// clocks from it.
        /// </summary>
        private TimeManager timeManager;

        /// <summary>
        /// The online component whose connection status the SEM follows from its start.
        /// </summary>
        private EasyOnlineComponent easyOnline;


        /// <summary>
        /// The server's last events JSON keyed by ContentId; Serialize prefers an entry from it
        /// over an event's own OriginToken.
        /// </summary>
        private JToken eventsJson;

        internal JToken EventsJson => eventsJson;

        /// <summary>
        /// Each rewarding's saved progress as JSON, by its key.
        /// </summary>
        public Dictionary<string, string> SavedPlayerData => SaveData.SavedPlayerData;

        public Game.Tracking.GameTrackingComponent SocialEventsAnalytics => Find.First<Game.Tracking.GameTrackingComponent>();

        /// <summary>
        /// Marks the saved events changed, so that the next save carries their state.
        /// </summary>
        public void SaveCurrentEventStateToLogin() => SaveData.MarkDirty();

        /// <summary>
        /// A claimed reward changes the running events' progress: each is reported as updated.
        /// </summary>
        public void OnEventRewardClaim()
        {
            // ToArray takes a snapshot first, because RunningEvents reads OfflineEvents lazily and
            // a subscriber could change that dictionary while it is being walked.
            foreach (SocialEvent socialEvent in RunningEvents.ToArray())
                updatedSocialEvent.OnNext(socialEvent);
        }

        /// <summary>
        /// Work queued for the SEM: state checks (k_EventCheckStateEvent) and event asset bundles.
        /// </summary>
        internal const string k_EventCheckStateEvent = "EventCheckState";

        /// <summary>
        /// A mixed list of queued work; GetLast returns the newest entry of the given type, or null
        /// when there is none.
        /// </summary>
        internal readonly List<object> EventQueue = new List<object>();

        internal T GetLast<T>() where T : class => EventQueue.OfType<T>().LastOrDefault();

        public IObservable<SocialEvent> ContentReady
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.contentReady; }
        }

        public IObservable<SocialEvent> PostponeSocialEvent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.postponeSocialEvent; }
        }

        public IObservable<SocialEvent> ReloadSocialEvent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.reloadSocialEvent; }
        }

        public IObservable<SocialEvent> RemovedSocialEvent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.removedSocialEvent; }
        }

        public IObservable<SocialEvent> UpdatedSocialEvent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.updatedSocialEvent; }
        }

        public IObservable<SocialEvent> ParticipatedSocialEvent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.participatedSocialEvent; }
        }

        public IObservable<SocialEvent> InvalidatedSocialEvent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.invalidatedSocialEvent; }
        }

        public IObservable<Unit> ReceivedSocialEvents
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.receivedSocialEvents; }
        }

        public IObservable<Unit> OnPostStarted
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.onPostStarted; }
        }

        public IObservable<SocialEvent> WhenSocialEventStateChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Builds a new merged observable on each read; it carries removals, updates,
                // participations and invalidations, but not postpone, reload or content-ready
                // events.
                return removedSocialEvent.Merge(updatedSocialEvent).Merge(participatedSocialEvent).Merge(invalidatedSocialEvent);
            }
        }

        /// <summary>
        /// In this class only CleanupEvents writes it, and only to set it true after removing a
        /// next-day event that has ended.
        /// </summary>
        public bool ShouldShowEventDLCReminder
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public bool CanParticipate
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        /// <summary>
        /// Every saved event whatever its state; the query is lazy, so each enumeration sees
        /// OfflineEvents as it is at that moment.
        /// </summary>
        private IEnumerable<SocialEvent> ActiveEvents
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return
                    from pair in SaveData.OfflineEvents
                    select pair.Value;
            }
        }

        public IEnumerable<SocialEvent> PostponedEvents
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return postponedEvents.Values; }
        }

        /// <summary>
        /// Each stored id is turned back into an event through SocialEvent.Get every time this is
        /// enumerated.
        /// </summary>
        public IEnumerable<SocialEvent> MissingContentEvents
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return missingContentEventIds.Select(SocialEvent.Get); }
        }

        /// <summary>
        /// The first saved event of the given type, whatever its state; null when there is none.
        /// </summary>
        public T GetEvent<T>() where T : SocialEvent => ActiveEvents.OfType<T>().FirstOrDefault();

        public IEnumerable<SocialEvent> ValidEvents
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return ActiveEvents.Where(socialEvent => socialEvent.IsValid); }
        }

        public IEnumerable<SocialEvent> RunningEvents
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return ActiveEvents.Where(socialEvent => socialEvent.IsActive); }
        }

        /// <summary>
        /// The running social event; null when none runs.
        /// </summary>
        public SocialEvent ActiveSocialEvent => RunningEvents.FirstOrDefault();

        /// <summary>
        /// Valid events without a rewarding are skipped.
        /// </summary>
        public IEnumerable<EventRewarding> ValidRewardings
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return ValidEvents.Select(socialEvent => socialEvent.GetRewarding()).Where(rewarding => rewarding != null); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReceiveEvents(NetworkMessage msg)
        {
            // An error message leaves the saved events and receivedEvents untouched and fires
            // nothing.
            if (msg.GetMessageType() == NetworkMessage.MessageType.ERROR)
            {
                return;
            }

            // The order matters: ApplyEvents reads receivedEvents, which StoreEvents has just
            // filled.
            StoreEvents((Newtonsoft.Json.Linq.JToken)msg.GetParam("events"));
            ApplyEvents();
            receivedSocialEvents.OnNext(Unit.Default);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveEndedNextDayEvent()
        {
            TimeSpan maxElapsedTime; 
            // A missing or unparsable NextDayEventHandle skips the whole pass. With "1.00:00:00",
            // a next-day event that runs 20 hours is removed, because one day is at least its
            // length; one that runs 30 hours stays.
            if (TimeSpan.TryParse(SaveData.NextDayEventHandle, out maxElapsedTime))
            {
                // ToArray copies the values first, because RemoveEvent takes entries out of this
                // dictionary during the loop.
                foreach (SocialEvent socialEvent in SaveData.OfflineEvents.Values.ToArray())
                {
                    // Matches on the short name of the runtime class, so a subclass with another
                    // name is not matched.
                    if (socialEvent.GetType().Name == "NextDayEvent" || socialEvent.GetType().Name == "NextDayEventTournament")
                    {
                        if (maxElapsedTime >= socialEvent.EndTime - socialEvent.StartTime)
                        {
                            RemoveEvent(socialEvent);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Goes through AddEvent, so the event is cached, kept in OfflineEvents and put in
        /// tempReceivedEvents.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ForceCreateEvent(JToken token)
        {
            var socialEvent = token.ToObject<SocialEvent>(SocialEvent.Serializer);
            AddEvent(socialEvent);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ForceRemoveAllEvent()
        {
            // Only valid events are removed; invalid ones stay in the saved data.
            RemoveEvents(ValidEvents.ToArray());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StoreEvents(JToken eventsJson)
        {
            this.eventsJson = eventsJson;
            // An event whose type no class names is read as null and left out.
            receivedEvents =
                new ConcurrentDictionary<SocialEvent, JToken>(
                    from pair in eventsJson.Children<JProperty>()
                    let socialEvent = SocialEvent.Get(pair.Name)
                    where socialEvent != null
                    select new KeyValuePair<SocialEvent, JToken>(socialEvent, pair.Value));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ApplyEvents()
        {
            // All three sets are built before anything changes, so adding or removing does not
            // alter them; they use SocialEvent's own equality, and Intersect yields the received
            // instances. Example: with A and B saved and B and C received, C is added, A is
            // removed, and B is updated using the received B.
            SocialEvent[] receivedEvents = this.receivedEvents.Keys.ToArray();
            SocialEvent[] events = receivedEvents.Except(ActiveEvents).ToArray();
            SocialEvent[] events2 = ActiveEvents.Except(receivedEvents).ToArray();
            SocialEvent[] intersect = receivedEvents.Intersect(ActiveEvents).ToArray();
            AddEvents(events);
            RemoveEvents(events2);
            UpdateEvents(intersect);
            // Cleared so the same list is not applied twice; a caller must fill receivedEvents
            // again before the next ApplyEvents.
            this.receivedEvents = null;
            // UpdateEvents can move an event out of Postponed without taking it out of the cache,
            // so stale postponed entries are pruned only after the updates have run.
            CheckPostponedEvents();
            CheckMissingContentEvents();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ValidateOnlineOnlyEvents()
        {
            if (!this.validateOnlineOnlyEvents)
            {
                return;
            }

            // Cleared before the work, so later calls do nothing until the connection status
            // changes again.
            this.validateOnlineOnlyEvents = false;
            OnlineOnlySaveData value = this.onlineOnlySaveData;
            if (value != null)
            {
                SocialEvent[] validEvents = value.ValidEvents;
                if (validEvents != null)
                {
                    // Saved online-only events that the pending list lacks are added back; this
                    // reads receivedEvents, so a pending list must be in place.
                    SocialEvent[] events = validEvents.Except(receivedEvents.Keys).ToArray();
                    AddEvents(events);
                }
            }

            // Dropped whether or not any event was added.
            this.onlineOnlySaveData = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Serialize()
        {
            Ixtarex.Logs.Log.Info("SEMComponent.Instance - Serialize");
            JObject jObject = new JObject();
            // eventsJson must already be set; its properties are read once here and then searched
            // for each event.
            JProperty[] jProperties = this.eventsJson.Children<JProperty>().ToArray();
            foreach (SocialEvent current in ActiveEvents)
            {
                // When the server list also names this event's ContentId, the server's JSON is
                // used; otherwise the event's own OriginToken is kept.
                JProperty serverProperty = (from property in jProperties
                           where property.Name == current.ContentId
                           select property).FirstOrDefault();
                if (serverProperty == null)
                {
                    Ixtarex.Logs.Log.Info("---- Not in origin data : " + current.ContentId);
                    jObject[current.ContentId] = current.OriginToken;
                }
                else
                {
                    Ixtarex.Logs.Log.Info("---- In origin data     : " + current.ContentId);
                    jObject[serverProperty.Name] = serverProperty.Value;
                }
            }
            SocialEvent[] previousEvents = ActiveEvents.ToArray();
            // The OfflineEvents setter keeps only the two email sign-up event types, so this empty
            // dictionary stays empty; the events added below go straight into it through the
            // getter, with no filtering.
            SaveData.OfflineEvents = new Dictionary<string, SocialEvent>();
            Ixtarex.Logs.Log.Info("ActiveEvents.Count() = " + ActiveEvents.Count());
            // The keys here are the JSON property names, which are the ContentIds written above.
            foreach (KeyValuePair<string, SocialEvent> pair in jObject.ToObject<Dictionary<string, SocialEvent>>(SocialEvent.Serializer))
            {
                SocialEvent socialEvent = pair.Value;
                // State and progress come from the saved instance with the same ContentId as it
                // was before the rebuild, so each rebuilt event keeps the player's place.
                socialEvent.State = previousEvents.Where((SocialEvent se) => se.ContentId == socialEvent.ContentId).FirstOrDefault().State;
                socialEvent.CopyProgressFrom(previousEvents.Where((SocialEvent se) => se.ContentId == socialEvent.ContentId).FirstOrDefault());
                SaveData.OfflineEvents.Add(pair.Key, socialEvent);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveEvents(params SocialEvent[] removeEvents)
        {
            SEMComponentSaveData value = SaveData;
            foreach (SocialEvent current in removeEvents)
            {
                // Matches by reference against the stored instances, so an equal but separate
                // object, such as a received copy, finds no entry.
                var source =
                    from kvp in value.OfflineEvents
                    where ReferenceEquals(kvp.Value, current)
                    select kvp;
                KeyValuePair<string, SocialEvent> keyValue = source.FirstOrDefault();
                // A default pair has a null Key, which means no stored match; such an event is
                // skipped with no stop and no notification.
                if(keyValue.Key != null)
                {
                    value.OfflineEvents.Remove(keyValue.Key);
                    RemoveFromCache(keyValue.Value);
                    keyValue.Value.OnStop();
                    removedSocialEvent.OnNext(keyValue.Value);
                }
            }
        }

        /// <summary>
        /// Removes by OfflineId whatever instance is stored under it, stops the given event, and
        /// notifies even when nothing was stored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveEvent(SocialEvent socialEvent)
        {
            SEMComponentSaveData value = SaveData;

            value.OfflineEvents.Remove(socialEvent.OfflineId);
            RemoveFromCache(socialEvent);
            socialEvent.OnStop();
            removedSocialEvent.OnNext(socialEvent);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RemoveFromCache(SocialEvent socialEvent)
        {
            // Postponed and temporary entries are keyed by OfflineId, while missing-content
            // entries are keyed by ContentId.
            postponedEvents.Remove(socialEvent.OfflineId);
            missingContentEventIds.Remove(socialEvent.ContentId);
            tempReceivedEvents.TryRemove(socialEvent.OfflineId, out _);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddEvents(SocialEvent[] addEvents)
        {
            Ixtarex.Logs.Log.Info("AddEvents.addEvents.Count() = " + addEvents.Count());
            foreach (SocialEvent se in addEvents)
            {
                AddEvent(se);
                Ixtarex.Logs.Log.Info("-- " + se.OfflineId + "      status = " + se.State);
            }
            Ixtarex.Logs.Log.Info("AddEvents. END ");
        }

        /// <summary>
        /// The event is kept in OfflineEvents under its OfflineId, and its clone in tempReceivedEvents;
        /// it is started and told as updated, as UpdateEvents tells a new version of an event.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddEvent(SocialEvent socialEvent)
        {
            SEMComponentSaveData value = SaveData;
            // The indexer replaces any event already stored under that OfflineId, without stopping
            // the old one.
            value.OfflineEvents[socialEvent.OfflineId] = socialEvent;
            this.tempReceivedEvents[socialEvent.OfflineId] = socialEvent.Clone<SocialEvent>();
            AddToCache(socialEvent);
            // The event is cached before it starts and is announced only after OnStart.
            socialEvent.OnStart();
            this.updatedSocialEvent.OnNext(socialEvent);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddToCache(SocialEvent socialEvent)
        {
            if (socialEvent.State == SocialEventState.Postponed)
            {
                this.postponedEvents[socialEvent.OfflineId] = socialEvent;
            }

            // Only an event that is both invalid and lacking content is tracked;
            // CheckMissingContentEvents drops it once either of these changes.
            if (!socialEvent.IsValid && !socialEvent.IsContentAvailable)
            {
                this.missingContentEventIds.Add(socialEvent.ContentId);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateEvents(SocialEvent[] updateEvents)
        {
            SEMComponentSaveData value = SaveData;
            foreach (SocialEvent newEvent in updateEvents)
            {
                // Throws KeyNotFoundException when nothing is saved under the received OfflineId,
                // so every event passed in must already be stored under that key.
                SocialEvent storedEvent = SaveData.OfflineEvents[newEvent.OfflineId];

                // Compare date
                double oldSecond = TimeManager.TimeToSecond(storedEvent.StartTime);
                double newSecond = TimeManager.TimeToSecond(newEvent.StartTime);
                double oldSecond2 = TimeManager.TimeToSecond(storedEvent.EndTime);
                double newSecond2 = TimeManager.TimeToSecond(newEvent.EndTime);

                // Reload event timer
                if (!oldSecond.Equals(newSecond) || !oldSecond2.Equals(newSecond2))
                {
                    // A changed start or end time, compared in seconds, fires a reload with the
                    // stored instance first, even when the version or state also changes below.
                    reloadSocialEvent.OnNext(storedEvent);
                }

                // Compare version
                string oldVersion = storedEvent.ContentId;
                string newVersion = newEvent.ContentId;

                // Apply new events
                if (oldVersion != newVersion)
                {
                    // A different ContentId means new content: a clone of the received event
                    // replaces the stored one outright, with no OnStop or OnStart and no state or
                    // progress carried over, and only an update fires.
                    SocialEvent newEvt = newEvent.Clone<SocialEvent>();
                    value.OfflineEvents[newEvent.OfflineId] = newEvt;

                    AddToCache(newEvt);

                    this.updatedSocialEvent.OnNext(newEvt);
                    continue;
                }

                // Only a change of State or IsValid is applied; progress is copied along with it,
                // so a change in progress alone does nothing here.
                if (storedEvent.State != newEvent.State || storedEvent.IsValid != newEvent.IsValid)
                {
                    // A snapshot of the old values, used below to choose which subject fires.
                    SocialEvent sESource = storedEvent.Clone<SocialEvent>();
                    storedEvent.IsValid = newEvent.IsValid;
                    storedEvent.State = newEvent.State;
                    storedEvent.CopyProgressFrom(newEvent);
                    // These two states end the event here: it is removed, stopped and announced as
                    // removed.
                    if (newEvent.State == SocialEventState.PartnerParticipate || newEvent.State == SocialEventState.Expired)
                    {
                        RemoveEvent(storedEvent);
                        continue;
                    }
                    AddToCache(storedEvent);

                    // The two email sign-up types take the new state without any notification.
                    if (storedEvent.EventType != "NextDayEmailSignUpPopup" && storedEvent.EventType != "NextDayEmailSignUpMailBox")
                    {
                        Subject<SocialEvent> subject;
                        // A state change wins over a validity change: entering Active fires
                        // participated, and any other new state fires updated. With the state
                        // unchanged, turning invalid fires invalidated and turning valid fires
                        // updated. Example: Postponed to Active while also becoming invalid fires
                        // participated.
                        if (sESource.State != storedEvent.State)
                        {
                            if (storedEvent.State == SocialEventState.Active)
                            {
                                subject = this.participatedSocialEvent;
                            }
                            else
                            {
                                if (storedEvent.State == SocialEventState.PartnerParticipate)
                                {
                                    subject = this.removedSocialEvent;
                                }
                                else
                                {
                                    subject = this.updatedSocialEvent;
                                }
                            }
                        }
                        else if (sESource.IsValid != storedEvent.IsValid && !storedEvent.IsValid)
                        {
                            subject = this.invalidatedSocialEvent;
                        }
                        else
                        {
                            subject = this.updatedSocialEvent;
                        }
                        subject.OnNext(storedEvent);
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ParticipateEvent(SocialEvent socialEvent)
        {
            // The event is changed first and then announced, so subscribers see the new state.
            socialEvent.Participate();
            this.participatedSocialEvent.OnNext(socialEvent);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PostponeParticipation(SocialEvent socialEvent)
        {
            socialEvent.Postpone();
            this.postponeSocialEvent.OnNext(socialEvent);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InvalidateEvent(SocialEvent socialEvent)
        {
            socialEvent.Invalidate();
            this.invalidatedSocialEvent.OnNext(socialEvent);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckPostponedEvents()
        {
            // ToList copies the values so entries can be removed during the loop; only an event
            // still in the Postponed state keeps its entry.
            foreach (SocialEvent socialEvent in this.postponedEvents.Values.ToList())
            {
                if (socialEvent.State != SocialEventState.Postponed)
                {
                    this.postponedEvents.Remove(socialEvent.OfflineId);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckMissingContentEvents()
        {
            // Each ContentId is resolved again through SocialEvent.Get, and ToList allows ids to
            // be removed during the loop.
            foreach (SocialEvent socialEvent in from contentId in this.missingContentEventIds.ToList()
                                                select SocialEvent.Get(contentId))
            {
                if (socialEvent.IsValid || socialEvent.IsContentAvailable)
                {
                    this.missingContentEventIds.Remove(socialEvent.ContentId);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CleanupEvents()
        {
            // The allowance is the local time of day plus any whole days by which the server's
            // date runs ahead of the local one, less one. Local day 5 at 10:00 with server day 5
            // gives -1 extra days, so the allowance is 10:00; with server day 7 it gives 1 extra
            // day, so the allowance is 1.10:00:00.
            TimeSpan maxElapsedTime = this.timeManager.LocalNow.TimeOfDay;
            int extraDays = new DateTime(this.timeManager.ServerNow.Year, this.timeManager.ServerNow.Month, this.timeManager.ServerNow.Day).Subtract(new DateTime(this.timeManager.LocalNow.Year, this.timeManager.LocalNow.Month, this.timeManager.LocalNow.Day)).Days - 1;
            if (extraDays >= 0)
            {
                maxElapsedTime = maxElapsedTime.Add(TimeSpan.FromDays(extraDays));
            }
            // The list is built before removing, because RemoveEvent changes OfflineEvents.
            foreach (SocialEvent item in (from socialEvent in this.ActiveEvents
                                            where socialEvent.HasEnded(maxElapsedTime)
                                            select socialEvent).ToArray())
            {
                RemoveEvent(item);
            }
            bool endedNextDayEventFlag = false;
            // ActiveEvents is read again, so events removed by the first pass are not checked a
            // second time.
            foreach (SocialEvent item in (from socialEvent in this.ActiveEvents
                                         where socialEvent.HasEndedNextDay() == true
                                         select socialEvent).ToArray())
            {
                endedNextDayEventFlag = true;
                RemoveEvent(item);
            }
            if (endedNextDayEventFlag)
            {
                // Set only when this pass removed something; otherwise the flag is left as it was.
                ShouldShowEventDLCReminder = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStart()
        {
            base.OnStart();
            this.CheckMissingContentEvents();
            // Unsubscribed again in OnStop; when there is no instance, connection changes are not
            // followed.
            this.easyOnline = EasyOnlineComponent.Instance;
            if (this.easyOnline != null)
                this.easyOnline.OnConnectionStatusChanged += OnConnectionStatusChanged;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnPostStart()
        {
            base.OnPostStart();
            // Fired before cleanup, so subscribers still see events that have not yet been pruned.
            this.onPostStarted.OnNext(Unit.Default);
            // The offline cleanup runs only with no connection; when online, the server list
            // drives removals through ApplyEvents.
            if (Game.Connection.Check() == NetworkConnection.None)
            {
                this.CleanupEvents();
            }

            if (this.onlineOnlySaveData != null)
            {
                this.ValidateOnlineOnlyEvents();
            }
        }

        /// <summary>
        /// The storage has read the SEM's saved data into it.
        /// </summary>
        public override void OnAfterDeserialize() => OnSaveDataLoaded();

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnSaveDataLoaded()
        {
            // Captured once loading is done, so CleanupEvents has a clock to read.
            this.timeManager = TimeManager.Instance;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStop()
        {
            // Marked dirty before unsubscribing and stopping the base, so the next save holds the
            // current events.
            SaveData.MarkDirty();
            if (this.easyOnline != null)
                this.easyOnline.OnConnectionStatusChanged -= OnConnectionStatusChanged;
            base.OnStop();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ApplyAndCleanupEvents()
        {
            // The pending list is rebuilt from AddEvent's clones with their origin JSON, so any
            // saved event that has no clone counts as missing and is removed by ApplyEvents.
            this.receivedEvents = new ConcurrentDictionary<SocialEvent, JToken>(this.tempReceivedEvents.Values.ToDictionary((SocialEvent se) => se, (SocialEvent se) => se.OriginToken));
            this.ApplyEvents();
            // Cleanup runs after apply, so events re-added from the clones are also checked for
            // having ended.
            this.CleanupEvents();
            foreach (SocialEvent current in this.SaveData.OfflineEvents.Values.ToArray<SocialEvent>())
            {
                // LoadData runs on each event that survived both the apply and the cleanup.
                current.LoadData();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadFromLocalStorage()
        {
            // Reads the saved server list into eventsJson and the pending list, ready for
            // ApplyEvents; SaveData.ServerEvents must be set.
            this.eventsJson = this.SaveData.ServerEvents;
            this.receivedEvents =
                new ConcurrentDictionary<SocialEvent, JToken>(
                    from pair in this.eventsJson.Children<JProperty>()
                    select new KeyValuePair<SocialEvent, JToken>(SocialEvent.Get(pair.Name), pair.Value));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnConnectionStatusChanged(EasyOnlineComponent.EConnectionStatus state)
        {
            // Only the events-list status drops the pending list, but every status change sets the
            // validation flag.
            if (state == EasyOnlineComponent.EConnectionStatus.EConnStatus_EventsList)
            {
                Ixtarex.Logs.Log.Info("Acgivated OnConnectionStatusChanged");
                receivedEvents = null;
            }
            this.validateOnlineOnlyEvents = true;
        }
    }

}
