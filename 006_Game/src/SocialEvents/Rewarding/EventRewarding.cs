/*
 * Base for the rewarding part of a social event. It links itself to the event, reads the event's
 * milestones, template and tournament sections through overridable readers, and turns game
 * listeners on and off as the event starts and stops. Subclasses add behaviour through the virtual
 * hooks, whose base versions do nothing or return false.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Game.SocialEvents.Rewarding
{
    [JsonObject(MemberSerialization.OptIn)]
    public abstract class EventRewarding
    {
        public SocialEvent SocialEvent { get; private set; }

        [JsonProperty("MilestoneType")]
        public string MilestoneType { get; private set; }
        private const string defaultMilestoneType = "Classic";

        /// <summary>
        /// Marks the event started before attaching listeners, so a listener that checks the state
        /// sees Started.
        /// </summary>
        internal void OnStart()
        {
            SocialEvent.State = SocialEventState.Started;

            AddGameListeners();
        }

        internal void OnStop()
        {
            SocialEvent.State = SocialEventState.Completed;

            RemoveGameListeners();
        }

        /// <summary>
        /// Must run before OnStart, because it sets SocialEvent, which OnStart uses.
        /// </summary>
        internal void OnInit(SocialEvent socialEvent, JToken eventJson)
        {
            MilestoneType = defaultMilestoneType;
            SocialEvent = socialEvent;
            SocialEvent.EventRewarding = this;

            // A missing Template key passes null to ReadTemplate.
            JToken template = eventJson["Template"];

            // A missing key yields null and is skipped. A value that is not an object makes this
            // cast throw. The milestones are read first: a template reader orders them.
            JObject milestoneJson = (JObject) eventJson["Milestones"];
            if (milestoneJson != null)
            {
                ReadMilestones(milestoneJson);
            }

            ReadTemplate(template);

            JToken tournament = eventJson["Tournament"];
            if (tournament != null)
            {
                ReadTournament(tournament);
            }

            Ixtarex.Logs.Log.Debug(nameof(Game), $"Read template of {this.GetType().Name}: {template} {milestoneJson}");

            // Publishes the event's state at init time to the events service.
            ServiceLocator.Get<ISocialEventsService>().ContestState = SocialEvent.State;

        }

        internal virtual void ReadTemplate(JToken template)
        {
        }

        internal virtual void ReadMilestones(JObject milestones)
        {
            TemplateReaders.TemplateReader.Read(milestones, this, "Milestones");
        }

        internal virtual void ReadTournament(JToken tournament)
        {
        }

        /// <summary>
        /// Runs the subclass hook first, then copies each requirement's progress from the other
        /// event's requirement of the same type. If several of those share a type, the last one
        /// wins.
        /// </summary>
        internal void CopyProgress(EventRewarding other)
        {
            CopyProgressFrom(other);

            foreach (ISEMRequirement requirement in SocialEvent.UIData.Requirements)
            {
                foreach (ISEMRequirement otherEventRequirement in other.SocialEvent.UIData.Requirements)
                {
                    if (requirement.Type == otherEventRequirement.Type)
                    {
                        requirement.AmountProgress = otherEventRequirement.AmountProgress;
                    }
                }
            }
        }

        public virtual bool HasUncheckedRewards() => false;

        /// <summary>
        /// Get-only with no setter, so the base value is always false; subclasses override it.
        /// </summary>
        public virtual bool IsCompleted { get; }

        protected virtual void AddGameListeners()
        {
        }

        protected virtual void RemoveGameListeners()
        {
        }

        protected virtual void CopyProgressFrom(EventRewarding other)
        {
        }

        /// <summary>
        /// Reads the progress saved apart from the event; a rewarding that saves none reads none.
        /// </summary>
        internal virtual void LoadData()
        {
        }

        /// <summary>
        /// The event's parameters from the server; an exchange event's give its token cost.
        /// </summary>
        [JsonProperty("EventParameters")]
        public EventParameters EventParameters { get; private set; }
    }
}
