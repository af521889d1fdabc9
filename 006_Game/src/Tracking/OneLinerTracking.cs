/*
 * Tracks per-level skill use and clears the base storage's IsBackedUp flag whenever gameplay
 * changes the tracked state. OnStart hooks gameplay events on the shared EventManager, and OnStop
 * unhooks them from the same instance. A level start zeroes three counters. Skill charges and
 * activations switch CharacterSkillService's CanUsedPowerUp flag, and each move reads that flag to
 * grow the count of moves made with a charged skill. Other hooks, some called directly from
 * outside, only clear IsBackedUp.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Game.Boosters;
using Game.Components;
using Game.Scripts;
using Game.Scripts.CharacterSkills;
using static Game.Scripts.GameLogic;
using Game.Scripts.TapLogic;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Diagnostics;
using static Ixtarex.Engine.World;
using Ixtarex.Logs;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;



namespace Game.Tracking
{
    /// <summary>
    /// This is the game defined game tracking for PlayerSave changes and summary of user progress
    /// </summary>
    [Component("Components/OneLinerTracking", false)]
    public class OneLinerTracking : LocalStorageComponent
    {


        #region Member

        /// <summary>
        /// All three counters are per level: OnLevelStart, hooked to the OnLevelStarted event, sets
        /// them back to zero.
        /// </summary>
        public int SkillUsedCount { get; private set; }
        public int SkillChargedCount { get; private set; }
        /// <summary>
        /// Grows through OnMoved; in the deterministic ball case it adds charges rather than one
        /// per move.
        /// </summary>
        public int MovesWithSkillCharged { get; private set; }

        public string CollectibleItemTag{[MethodImpl( MethodImplOptions.NoInlining )] set{}}

        /// <summary>
        /// The event hub the listeners were added to, so that they are removed from the same one.
        /// </summary>
        private Game.Scripts.Events.EventManager eventManager;

        #endregion

        #region Event Handling

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnLevelStart()
        {
            SkillUsedCount = 0;
            SkillChargedCount = 0;
            MovesWithSkillCharged = 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnLevelLoaded()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStart()
        {
            base.OnStart();
            // Listeners are added after base.OnStart, so the handlers only ever run on a started
            // storage.
            AddListeners();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStop()
        {
            // Listeners are removed before base.OnStop, so no gameplay event reaches this
            // component while its base is stopping.
            RemoveListeners();
            base.OnStop();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddListeners()
        {
            eventManager = Game.Scripts.Events.EventManager.Instance;
            eventManager.BeforeClusterCollectionStarted += BeforeClusterCollectionStarted;
            eventManager.AddListener<LevelEnd.LevelEndSequence>(OnLevelEnding);
            eventManager.OnBoosterUsed += OnBoosterUsed;
            eventManager.OnSkillActivated += OnSkillActivated;
            eventManager.OnMoved += OnMoved;
            // Hooking OnLevelStarted resets the counters on every level start, without callers
            // having to invoke OnLevelStart themselves.
            eventManager.OnLevelStarted += OnLevelStart;
        }

        /// <summary>
        /// Needs AddListeners to have run first, since eventManager is only assigned there.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RemoveListeners()
        {
            eventManager.BeforeClusterCollectionStarted -= BeforeClusterCollectionStarted;
            eventManager.RemoveListener<LevelEnd.LevelEndSequence>(OnLevelEnding);
            eventManager.OnBoosterUsed -= OnBoosterUsed;
            eventManager.OnSkillActivated -= OnSkillActivated;
            eventManager.OnMoved -= OnMoved;
            eventManager.OnLevelStarted -= OnLevelStart;
        }

        #endregion

        #region TrackingHelper

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Debug("Tracking")]
        public static void TriggerSocialConnectivityError()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BeforeClusterCollectionStarted(Cluster cluster, bool hasFollowUp)
        {
            base.IsBackedUp = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnLevelEnding(LevelEnd.LevelEndSequence sequence)
        {
            // Load runs before the flag is cleared, so IsBackedUp ends up false whatever Load
            // leaves it at.
            Load();

            base.IsBackedUp = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnBoosterUsed(BoosterType boosterType)
        {
            base.IsBackedUp = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnSkillActivated(Cluster cluster)
        {
            base.IsBackedUp = false;
            // Counts each skill activation in the current level; a fired skill is charged no more.
            ++SkillUsedCount;
            CharacterSkillService.instance.CanUsedPowerUp = false;
        }

        /// <summary>
        /// Not among the hooks in AddListeners, so charges are counted only when other code calls
        /// this directly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void OnSkillCharged(CharacterSkill characterSkill)
        {
            base.IsBackedUp = false;
            // Counts skill charges in the current level; the moves from now on are made with it charged.
            ++SkillChargedCount;
            CharacterSkillService.instance.CanUsedPowerUp = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMoved(Tile obj)
        {
            // When a deterministic ball was played and the service can turn it on, each move adds
            // that ball's NrOfCharges (2 charges give +2), whatever the skill state. Otherwise a
            // move adds 1 only while a skill is charged. For example, a charge, then 4 moves, then
            // an activation gives +4, and later moves add 0 until the next charge.
            if (GameService.instance.centralStorage.deterministicBallPlayed == true && DeterministicBallService.instance.CanTurnOn)
                MovesWithSkillCharged += DeterministicBallService.instance.DeterministicBallElement.NrOfCharges;
            else
                MovesWithSkillCharged += CharacterSkillService.instance.CanUsedPowerUp ? 1 : 0;
        }

        /// <summary>
        /// SpawnTile, TriggerTile and CollectClusterElement are not hooked in AddListeners; other
        /// code calls them directly, and each only clears IsBackedUp.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SpawnTile(Tile tile)
        {
            base.IsBackedUp = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TriggerTile(GameObject go)
        {
            base.IsBackedUp = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void CollectClusterElement(IClusterElement clusterElement)
        {
            base.IsBackedUp = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void AddBooster(string boosterId)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Reshuffle()
        {
        }

        #endregion
    }
}
