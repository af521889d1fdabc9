using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Game.Scripts.Conditions;
using Game.Scripts.TapLogic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Game.BoardEffects;
using Game.CharacterSkills;
using Game.Components;
using Game.DataTables.Skills;

namespace Game.Scripts.CharacterSkills
{
    public abstract class CharacterSkill : CharacterSkillBase, IFastAccess
    {
        private const string kConfigCategory = "Config";
        private Pint skillScore;
        private CharacterSkillState state;
        private InputBlockScope inputBlock;

        /// <summary>
        /// Category groups these under "Config" in property-grid editors; all of them share
        /// kConfigCategory, so the label changes in one place.
        /// </summary>
        [Category(kConfigCategory)]
        public List<List<string>> FlyerTemplateName { set { } }
        [Category(kConfigCategory)]
        public Time FlyDuration { set { } }
        [Category(kConfigCategory)]
        public Vector3 FlyerStartWorldPositionOffset { set { } }
        [Category(kConfigCategory)]
        public string SkillParticleTemplateName { set { } }
        [Category(kConfigCategory)]
        public Time TileActionOffset { set { } }
        [Category(kConfigCategory)]
        public Time TileActionDuration { set { } }
        [Category(kConfigCategory)]
        public Time AreaActionOffset { set { } }
        [Category(kConfigCategory)]
        public SkillDirection Direction { set { } }
        [Category(kConfigCategory)]
        public BoardWaveEffect BoardWaveEffect { set { } }
        [Category(kConfigCategory)]
        public float ExplosionForceMultiplier { set { } }
        [Category(kConfigCategory)]
        public ActionDelayCalculator.TileLimit TileLimitType { set { } }
        /// <summary>
        /// Underlying values follow declaration order, with Idle as 0 and the default; inserting a
        /// state shifts the values of every later one.
        /// </summary>
        public enum CharacterSkillState
        {
            Idle,
            Prepare,
            Clusterize,
            Active
        }
        /// <summary>
        /// Private setters mean only this class can assign the score and the state.
        /// </summary>
        public int SkillScore { get; private set; }
        public CharacterSkillState State { get; private set; }
        public int OverchargedSkillScore { get; private set; }
        protected GameLogic GameLogic { get; private set; }
        protected Level Level { get; private set; }
        protected SkillCharge SkillCharge { get; private set; }
        protected IEnumerable<Game.Scripts.Conditions.Condition> ActiveConditions { get; }
        protected abstract bool FreezeBoard { get; }
        /// <summary>
        /// The goal area the skill works on, found when the skill is prepared; null when none.
        /// </summary>
        protected GoalArea ResultGoalArea { get; set; }

        /// <summary>
        /// A full meter lets the idle skill fire: it picks its tiles, then fires on them.
        /// </summary>
        public void Prepare()
        {
            if (State != CharacterSkillState.Idle || SkillCharge == null || SkillScore < SkillCharge.NumTilesToChargeSkill)
                return;
            State = CharacterSkillState.Prepare;
            PrepareSkill();
            Prepared();
        }
        protected virtual void PrepareSkill() { }
        protected void Prepared()
        {
            State = CharacterSkillState.Clusterize;
            ActivateSkill(ClusterForVFX);
        }
        /// <summary>
        /// Fires on the cluster: the meter is spent (what overcharged it is kept) and the activation is told.
        /// </summary>
        public override void ActivateSkill(Cluster cluster)
        {
            State = CharacterSkillState.Active;
            SkillScore = 0;
            Game.Scripts.Events.EventManager.Instance?.OnSkillActivated?.Invoke(cluster);
            PerformSkill(cluster);
        }
        /// <summary>
        /// Collects the cluster's tiles as a skill collects them, then the skill is over.
        /// </summary>
        protected virtual void PerformSkill(Cluster cluster)
        {
            foreach (var tile in cluster?.TilesInCluster.ToList() ?? new List<Tile>())
            {
                tile.IsBeingCollectedBySkill = true;
                tile.CollectOnSkillOver(ClusterProviderType.RegularSkill);
            }
            FinishSkill();
        }
        /// <summary>
        /// OnStart, OnStop and OnUpdate are sealed, so subclasses must hook in through
        /// OnSkillStart, OnSkillStop and OnUpdateSkill.
        /// </summary>
        public sealed override void OnStart()
        {
            GameLogic = Find.First<GameLogic>();
            Level = GameLogic?.Level;
            SkillCharge = Find.First<SkillCharge>();
            OnSkillStart();
        }
        public sealed override void OnStop() { OnSkillStop(); }
        protected virtual void OnSkillStart() { }
        protected virtual void OnSkillStop() { }
        public sealed override void OnUpdate() { OnUpdateSkill(); }
        protected virtual void OnUpdateSkill() { }
        protected void FinishSkill()
        {
            State = CharacterSkillState.Idle;
            Game.Scripts.Events.EventManager.Instance?.OnSkillOver?.Invoke();
        }
        /// <summary>
        /// Charges the meter; the charge past a full meter is kept as overcharge.
        /// </summary>
        public void AddScore(int amount)
        {
            int full = SkillCharge?.NumTilesToChargeSkill ?? 0;
            bool wasFull = SkillScore >= full;
            SkillScore += amount;
            if (full > 0 && SkillScore >= full)
            {
                if (!wasFull)
                    Find.First<Game.Tracking.OneLinerTracking>()?.OnSkillCharged(this);
                OverCharge(full);
            }
        }
        public void OverCharge(int numTilesToChargeSkill)
        {
            OverchargedSkillScore += SkillScore - numTilesToChargeSkill;
            SkillScore = numTilesToChargeSkill;
        }
        public abstract void SetData(SkillData data);
        protected abstract IEnumerable<Tile> CollectAvailableTiles();

        /// <summary>
        /// The tile the skill aims at.
        /// </summary>
        public Tile TargetTile { get; set; }

        /// <summary>
        /// A skill can be activated while it is idle.
        /// </summary>
        public override bool CanActivate() => State == CharacterSkillState.Idle;

        /// <summary>
        /// The tiles the skill acts on are the ones it collects.
        /// </summary>
        public override IEnumerable<Tile> GetAffectedTiles() => CollectAvailableTiles();

        /// <summary>
        /// A skill asks for no particular ending action for the tiles it collects.
        /// </summary>
        public override EndingAction GetActionOnEnd(Tile tile) => default(EndingAction);
    }
}
