/*
 * Keeps the campaign map's state. On start it splits the campaign table's locations into regular
 * and event-bound lists and maps each regular POI ID to its customization value. OnPostStart then
 * builds the disabled-POI list from that data, so it must run after OnStart. EventManager's
 * narrative-completed and character-unlocked events move POIs from the disabled list to the
 * unlocked list and can rebuild or update the customization map. The public Set/Reset methods
 * change customizations directly. A redirection value is also held; setting it notifies subscribed
 * handlers and completes a task the first time.
 */
using Ixtarex.Aspects;
using System.Collections.Generic;
using System.Linq;
using Game.DataTables;
using Game.Scripts.Events;
using Ixtarex.Logs;

namespace Game.Components
{
    using SaveData;

    public class Campaign : PermanentComponent<CampaignSaveData>
    {
        /// <summary>
        /// Locations whose EventID is set, built once in OnStart.
        /// </summary>
        public IReadOnlyList<CampaignDataTable.LocationData> EventLocations { get; private set; }
        /// <summary>
        /// Locations with no EventID, built once in OnStart. Only these supply the initial
        /// customization map and the POIs that RecalculateDisabledPois considers.
        /// </summary>
        public IReadOnlyList<CampaignDataTable.LocationData> Locations { get; private set; }
        /// <summary>
        /// Every location in the campaign table, regular and event-bound, as the table returns it.
        /// </summary>
        public IReadOnlyList<CampaignDataTable.LocationData> AllLocations { get; private set; }
        public CampaignDataTable CampaignDataTable => campaignDataTable;

        /// <summary>
        /// The progression's island-reached injector, handed over when the campaign is added.
        /// </summary>
        public InjectIslandReached IslandReachedInjector { get; set; }
        /// <summary>
        /// Write-only. The assigned list is kept by reference: RecalculateDisabledPois stores a
        /// fresh list here, and the event handlers then remove entries from it in place.
        /// </summary>
        public List<CampaignDataTable.PoiData> DisabledPois
        {
            set { disabledPois = value; }
        }

        /// <summary>
        /// List of POI IDs and the customization that should be applied visually if the POI is unlocked
        /// </summary>
        public IReadOnlyDictionary<string, int> Customizations { get; private set; }

        private Progression progression;
        private CharacterDataTable characterDataTable;
        private NarrativeDataTable narrativeDataTable;
        private CampaignDataTable campaignDataTable;
        /// <summary>
        /// POIs unlocked by narratives or character unlocks. OnStart recreates it empty, and adds
        /// are not deduplicated, so one POI can appear more than once.
        /// </summary>
        private List<CampaignDataTable.PoiData> unlockedPois;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private List<CampaignDataTable.PoiData> disabledPois;
        /// <summary>
        /// Id of the most recently completed narrative step, written in OnNarrativeCompleted.
        /// </summary>
        private string lastAvailableNarrative;
        /// <summary>
        /// Holds only the latest POI changed by SetTemporaryCustomizationOfPOI, so
        /// ResetTemporaryCustomizationOfPOI expects an earlier successful temporary set; before
        /// that the tuple is default and its POI is null.
        /// </summary>
        private (CampaignDataTable.PoiData customization, int level) temporaryCustomization;

        private LocationRedirection redirection;
        private System.Action onRedirectionSet;
        /// <summary>
        /// TrySetResult succeeds only the first time, so the task keeps the first redirection while
        /// later sets still reach the handlers.
        /// </summary>
        private readonly System.Threading.Tasks.TaskCompletionSource<LocationRedirection> redirected = new System.Threading.Tasks.TaskCompletionSource<LocationRedirection>();

        /// <summary>
        /// The map's move to its next location; subscribers of Redirection hear each one set.
        /// </summary>
        public LocationRedirection Redirection
        {
            get => redirection;
            set
            {
                // The field is stored before the task and handlers run, so anything they read
                // through Redirection already sees the new value.
                redirection = value;
                redirected.TrySetResult(value);
                onRedirectionSet?.Invoke();
            }
        }

        /// <summary>
        /// The ambient sound of the location the map moves to.
        /// </summary>
        public string AmbientSound => Redirection?.Destination?.AmbientSound;

        /// <summary>
        /// Exposes the live list, so callers see POIs added after they read it.
        /// </summary>
        public IReadOnlyList<CampaignDataTable.PoiData> NarrativeUnlockedPOIs => unlockedPois;

        /// <summary>
        /// Only the name "Redirection" registers anything; any other property name is ignored
        /// without error.
        /// </summary>
        public void Subscribe(string property, System.Action handler)
        {
            if (property == nameof(Redirection)) onRedirectionSet += handler;
        }

        public void Unsubscribe(string property, System.Action handler)
        {
            if (property == nameof(Redirection)) onRedirectionSet -= handler;
        }

        /// <summary>
        /// Completes once the first redirection is set.
        /// </summary>
        public System.Threading.Tasks.Task WaitForRedirection() => redirected.Task;

        public override void OnStart()
        {
            base.OnStart();
            // The same two method groups are removed in OnStop; keep both lists paired so handlers
            // do not outlive the component.
            Find.First<EventManager>().OnNarrativeCompleted += OnNarrativeCompleted;
            Find.First<EventManager>().OnCharacterUnlocked += OnCharacterUnlocked;

            progression = Find.First<Progression>();
            characterDataTable = Find.First<CharacterDataTable>();
            narrativeDataTable = Find.First<NarrativeDataTable>();
            campaignDataTable = Find.First<CampaignDataTable>();
            unlockedPois = new List<CampaignDataTable.PoiData>();

            var availableLocations = campaignDataTable.Locations.Where(location => location.EventID == null);
            // Where yields a lazy sequence rather than a List, so ToList runs it once and
            // Locations holds a fixed snapshot.
            var locations = availableLocations as List<CampaignDataTable.LocationData> ?? availableLocations.ToList();
            Locations = locations;
            AllLocations = campaignDataTable.Locations;

            EventLocations = campaignDataTable.Locations.Where(location => location.EventID != null).ToList();

            var availablePois = locations.SelectMany(location => location.Pois);
            var cities = availablePois as IList<CampaignDataTable.PoiData> ?? availablePois.ToList();
            // ToDictionary throws on a repeated key, so POI IDs must be unique across all
            // non-event locations; two locations both listing POI "A" would make OnStart fail.
            Customizations = cities.ToDictionary(poi => poi.POI, poi => poi.CustomizationType);
        }

        /// <summary>
        /// Enabled POIs are unlocked POIs whose narrative is absent or not locked, and whose event
        /// type is absent or equals progression.UnlockedEventType. Disabled POIs are the non-event
        /// POIs that have no narrative, whose narrative is locked or unlocked, or that are already
        /// unlocked, minus the enabled ones. At OnPostStart unlockedPois is empty, so every POI
        /// passing the second filter ends up disabled. A POI whose narrative is neither locked nor
        /// unlocked and that is not unlocked is left out entirely.
        /// </summary>
        private void RecalculateDisabledPois()
        {
            var lockedNarratives = narrativeDataTable.Locked;

            // include unlocked pois
            var enabledPois = unlockedPois.Where(
                    // include available cities
                    poi => poi.LockedOrUnlockedInNarrative == null ||
                           // include narrative cities
                           lockedNarratives.Contains(poi.LockedOrUnlockedInNarrative) == false)
                .Where(
                    // include available Event cities
                    poi => poi.RequiredEventType == null ||
                           // include cities that belong to current event
                           poi.RequiredEventType == progression.UnlockedEventType);

            // Except returns distinct items, so duplicates from unlockedPois collapse. For
            // example, an unlocked POI whose narrative is still locked fails the enabled filter
            // and stays disabled.
            DisabledPois = Locations.SelectMany(location => location.Pois.Where(
                                poi => // include par default case
                                    poi.LockedOrUnlockedInNarrative == null
                                    // include locked cities
                                    || lockedNarratives.Contains(poi.LockedOrUnlockedInNarrative) ||
                                    // include or city this narrative was not locked so this instance should be un-visible
                                    narrativeDataTable.Unlocked.Contains(poi.LockedOrUnlockedInNarrative) ||
                                    unlockedPois.Contains(poi)))
                .Except(enabledPois).ToList();
        }

        /// <summary>
        /// Uses the tables, Locations and unlockedPois that OnStart prepares.
        /// </summary>
        public override void OnPostStart()
        {
            RecalculateDisabledPois();
        }

        public override void OnStop()
        {
            Find.First<EventManager>().OnNarrativeCompleted -= OnNarrativeCompleted;
            Find.First<EventManager>().OnCharacterUnlocked -= OnCharacterUnlocked;
            base.OnStop();
        }

        /// <summary>
        /// Looks up the completed step and, if that step names a POI to disable, moves the POI from
        /// the disabled list to the unlocked list. An unknown step id logs an error and changes
        /// nothing.
        /// </summary>
        private void OnNarrativeCompleted(string narrativeId)
        {
            // find the narrative step so we can query narratives
            var narrativeStep = narrativeDataTable.GetNarrativeStep(narrativeId);
            if (narrativeStep == null)
            {
                Log.Error($"[Campaign][OnNarrativeCompleted] Notified completed for narrative '{narrativeId}', but it was not found in the narrative database!");
                return;
            }

            // A null DisablePoiID fails the pattern, so no POI moves.
            if (narrativeStep.DisablePoiID is string disablePoiId)
            {
                // Relies on disabledPois having been filled by OnPostStart.
                var poiData = disabledPois.FirstOrDefault(poi => poi.POI == disablePoiId);
                if (poiData == null)
                {
                    Log.Error($"[Campaign.OnNarrativeCompleted] POI '{disablePoiId}' that should have been disabled by narrative step '{narrativeId}', was not found in the list of Disabled POIs.");
                }
                else
                {
                    disabledPois.Remove(poiData);
                    unlockedPois.Add(poiData);
                }
            }
            
            // store for later use
            lastAvailableNarrative = narrativeId;

            // mostly for logging actually
            var nextNarrative = narrativeStep.SuccessNextStep;
            // Returning here only skips the debug log; the POI move and the stored id have already
            // happened.
            if (nextNarrative == null)
            {
                Log.Warning($"[Campaign][OnNarrativeCompleted] Completed narrative step '{narrativeId}' is the end of the line!");
                return;
            }

            Log.Debug($"[Campaign][OnNarrativeCompleted] Notified completed for narrative '{narrativeId}', that a new narrative step '{nextNarrative}' is available. Next available step after that: '{narrativeDataTable.GetNarrativeStep(nextNarrative).SuccessNextStep}'");
        }

        /// <summary>
        /// Finds the unlocked character's data by Id; [0] throws if no unlocked entry matches, so
        /// the character must already be in characterDataTable.Unlocked.
        /// </summary>
        private void OnCharacterUnlocked(CharacterData character)
        {
            var characterData = characterDataTable.Unlocked.Where(_characterData => _characterData.Id == character.Id).ToList()[0];

            if (characterData.CustomizationID != null)
            {
                //If unlocking (uncollecting) the destination, refresh the scene
                string unlock;
                // Compares the customization ID with the string form of the value stored under
                // that same ID. With ID "3", a stored 3 takes the reset branch and a stored 2
                // takes the update branch. The ID must already be a key in Customizations.
                if (characterData.CustomizationID == Customizations[characterData.CustomizationID].ToString())
                {
                    // Unlocking the Destination resets the customization.
                    Customizations = campaignDataTable.Locations.SelectMany(location => location.Pois).ToDictionary(poi => poi.POI, poi => poi.CustomizationType);
                    unlock = "-1";
                }
                else
                {
                    // Unlocking any other customization performs the customization.
                    var (result, description) = Customizations.UpdateCustomizationIfValid(characterData.CustomizationID, int.Parse(characterData.CustomizationID));
                    Customizations = result;
                    Ixtarex.Logs.Log.Debug($"BLAH CHARACTER CUSTOMIZATION BLAH: {description}");
                    unlock = characterData.CustomizationID;
                }

                // Holds only the POIs with a matching ID, so First() is the unlocked POI. For "-1",
                // only a POI with that ID matches.
                var pois = campaignDataTable.Locations.Where(location => location.Pois.Any(poi => poi.POI == unlock)).SelectMany(location => location.Pois.Where(poi => poi.POI == unlock));

                // pois is lazy, so Any and each First call run the query over all locations again.
                if (pois.Any() == true)
                {
                     unlockedPois.Add(pois.First());

                    // The null check covers a character unlock that arrives before disabledPois
                    // has been assigned.
                    if (disabledPois != null && disabledPois.Contains(pois.First()) == true)
                    {
                        disabledPois.Remove(pois.First());
                    }
                }
            }
        }

        /// <summary>
        /// A null result means the update was rejected; Customizations is left unchanged and only
        /// the description is logged.
        /// </summary>
        public void SetCustomizationOfPOI(POIAndCustomization poiAndCustomization)
        {
            var (result, description) = Customizations.UpdateCustomizationIfValid(poiAndCustomization);
            if (result != null)
            {
                Customizations = result;
                Ixtarex.Logs.Log.Debug($"BLAH SUCCESS {description}");
            }
            else
            {
                Ixtarex.Logs.Log.Debug($"BLAH {description}");
            }
        }

        /// <summary>
        /// Like SetCustomizationOfPOI, but on success it also records the POI and index for a later
        /// reset. A rejected call keeps the previously recorded entry.
        /// </summary>
        public void SetTemporaryCustomizationOfPOI(POIAndCustomization poiAndCustomization)
        {
            Log.Debug($"[Campaign][SetTemporaryCustomizationOfPOI] {poiAndCustomization.POI}, {poiAndCustomization.CustomizationIndex}");

            var (result, description) = Customizations.UpdateCustomizationIfValid(poiAndCustomization);
            if (result != null)
            {
                temporaryCustomization = (poiAndCustomization.POI, poiAndCustomization.CustomizationIndex);
                Customizations = result;
                Log.Debug($"[Campaign][SetTemporaryCustomizationOfPOI] Done setting temporary customization : {description}");
            }
            else
            {
                Log.Debug($"[Campaign][SetTemporaryCustomizationOfPOI] Invalid temporary customization : {description}");
            }

        }

        /// <summary>
        /// Sets the recorded POI to -1 rather than restoring its earlier value. The record is not
        /// cleared, so calling this again targets the same POI.
        /// </summary>
        public void ResetTemporaryCustomizationOfPOI()
        {
            var (result, description) = Customizations.UpdateCustomizationIfValid(temporaryCustomization.customization.POI, -1);
            if (result != null)
            {   
                Customizations = result;
                Log.Debug($"[Campaign][RemoveTemporaryCustomizationOfPOI] Done resetting temporary customization : {description}");
            }
            else
            {
                Log.Debug($"[Campaign][RemoveTemporaryCustomizationOfPOI] Invalid temporary customization reset : {description}");
            }
        }

        /// <summary>
        /// Changes no state; it only writes debug logs about POIs whose CustomizationType is 5,
        /// from the unlocked list and, when set, the disabled list.
        /// </summary>
        public void UnlockPOIs()
        {
            Log.Debug($"[Campaign] Available Pois at max lvl {unlockedPois.Where(poi => poi.CustomizationType == 5)}");

            if (disabledPois != null)
            {
                Log.Debug($"[Campaign] Unlock POIs disabled pois : {disabledPois.Where(poi => poi.CustomizationType == 5)}");
            }
        }
    }
}
