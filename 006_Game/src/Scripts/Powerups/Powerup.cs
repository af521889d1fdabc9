/*
 * Shared activation path for powerup tiles. OnStart hooks the tile's collection callback, so
 * collecting the tile calls ActivatePowerupFx with the tile's cluster. That runs Init, which by
 * default stores the cluster, then ActivateFxImplementation. ActivateFxImplementation notifies the
 * event hub, runs the subclass fx hook and hands the level a new cluster of the tiles
 * GetAffectedTiles reports. Subclasses change the reach by overriding Init or GetAffectedTiles,
 * and change the per-tile outcome through GetActionOnEnd.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Game.Components;
using Game.Scripts.Stages;
using Game.Scripts.TapLogic;
using Ixtarex.Engine;

namespace Game.Scripts.Powerups
{
    public abstract class Powerup : ClusterProviderBase, IPausable
    {
        [Category("Config"), Description("Delay, before the powerup's effect will be activated.")]
        public Time FxActivationDelay { set { } }

        public virtual bool AutoMove { get; }
        public virtual bool AutoDisableInput { get; }

        public float BlinkEffectTimeScale { set {} }
        public string CustomBlinkEffect { set { } }
        private bool HasCustomFlashing { get; }

        public bool IsTimedTapSet { get; private set; }
        public bool IsMerging { set { } }

        [Description("Length of the powerup countdown. This occurs, when a powerup gets hit by a skill or an other powerup. In case of user tap, the triggering is instantaneous.")]
        public float PowerupCountdownTimerOnHit { set { } }


        [Category("Config")]
        public bool Comboable { set { } }

        public bool ShouldBeComboableAfterTimedTapCancel { get; private set; }

        public bool CanChargeSkill { set { } }

        /// <summary>
        /// Stays null until OnStart assigns it. The activation path and subclass Init use it as the
        /// source tile of the clusters they build.
        /// </summary>
        protected Tile Tile { get; private set; } = null!;

        public Vector3 PowerupBaseScale { set { } }

        private const float countdownBaseRepetationSpeed = 0.5f;
        private readonly Dictionary<Powerup, SpringJoint2D> connectedPowerups = new Dictionary<Powerup, SpringJoint2D>();

        /// <summary>
        /// Set by Init; while it is null, GetAffectedTiles yields an empty list.
        /// </summary>
        Cluster? activateCluster;
        InputBlockScope? inputBlock;
        float countdownTimer;
        float totalCountdownTime;
        bool IsFlashing;
        string? baseClipName;

        public override ClusterProviderType ProviderType { get; }

        /// <summary>
        /// The kinds of powerup the board tells its scenes about.
        /// </summary>
        public enum PowerupType
        {
            TileReplacement
        }

        /// <summary>
        /// The tiles of the cluster the powerup was activated with.
        /// </summary>
        public override IEnumerable<Tile> GetAffectedTiles()
        {
            return activateCluster?.TilesInCluster ?? new List<Tile>();
        }

        /// <summary>
        /// A powerup asks for no particular ending action for the tiles it collects.
        /// </summary>
        public override EndingAction GetActionOnEnd(Tile tile)
        {
            return default(EndingAction);
        }

        public void ConnectPowerup(Powerup other)
        {
        }

        public void DisconnectPowerup(Powerup other, SpringJoint2D spring)
        {

        }

        protected override void OnCreate()
        {
        }

        /// <summary>
        /// The powerup is activated when the level collects its tile.
        /// </summary>
        public override void OnStart()
        {
            Tile = GameObject.GetComponent<Tile>();
            // The current handler is captured before the reassignment, so it still runs first and
            // activation follows it. Each extra OnStart call adds one more wrapper, and so one
            // more activation per collection.
            var collect = Tile.OnCollected;
            Tile.OnCollected = (tile, source) => { collect(tile, source); ActivatePowerupFx(tile.Cluster); };
        }

        public sealed override void OnStop()
        {
        }


        private void StageTransitionStarted(Stage obj)
        {
        }

        public virtual void Init(Cluster baseCluster)
        {
            activateCluster = baseCluster;
        }

        public override void OnUpdate()
        {
        }

        public void ClearConnectedPowerUps()
        {
        }

        public void ActivatePowerupFx(Cluster cluster)
        {
            // Init must come first: the base GetAffectedTiles reads the cluster it stores, and an
            // override such as DiscoBall's replaces that cluster here.
            Init(cluster);
            ActivateFxImplementation(cluster);
        }

        protected virtual void OnActivatePowerupFx(Cluster cluster)
        {
        }

        public void ActivateCountdownEffect(float countdownTime)
        {
        }

        protected virtual void OnStopPowerup()
        {

        }

        /// <summary>
        /// The hub hears of the trigger, the effect is played, and the level collects the tiles the
        /// powerup hits (those not being collected already) as the cluster it provides.
        /// </summary>
        private void ActivateFxImplementation(Cluster cluster)
        {
            // Both null-conditional steps let activation proceed when no event hub exists or
            // nobody listens.
            Game.Scripts.Events.EventManager.Instance?.OnPowerUpTriggered?.Invoke(Tile);
            OnActivatePowerupFx(cluster);
            var hit = new Cluster(ClusterDelay, ProviderType, Tile);
            // The powerup's own tile and tiles that cannot be collected are left out. For example,
            // an area holding the bomb's tile and two others, one not collectable, yields a
            // cluster of one. ToList fixes the set before elements are added.
            foreach (var tile in GetAffectedTiles().Where(t => t != Tile && t.CanBeCollected()).ToList())
                hit.AddElement(new ClusterElement { Tile = tile, ActionOnEnd = GetActionOnEnd(tile) });
            // Roots the cluster at a provider built from this powerup's tile and the cluster
            // itself.
            hit.RootClusterProvider = new ClusterProvider(Tile, hit);
            // The first Level found collects it; an empty cluster is still passed on.
            Find.First<Level>().CollectCluster(hit);
        }

        public void ResetComboable()
        {
        }

        public void TimedTapTriggered()
        {
        }

        public void StartFlashing()
        {
        }

        public void StopFlashing()
        {
        }


        private void SetPowerupCountdownEffectValue(float progress)
        {
        }

        private void SetFadeToColorEnabled(bool enabled)
        {
        }

        private void SetSpring(SpringJoint2D otherRb)
        {
        }

        /// <summary>
        /// A timed tap reached the tile while this powerup was selected: the powerup collects it.
        /// </summary>
        public void OnTileTimedCollectCallback(Tile tile)
        {
            // The tile is collected under this powerup's provider type.
            tile.CollectOnSkillOver(ProviderType);
        }
    }
}
