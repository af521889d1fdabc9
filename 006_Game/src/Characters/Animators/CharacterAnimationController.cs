/*
 * Drives a board character's animator: it forces clips, forced sequences and two-clip loops by
 * storing their parameters and raising named animator events, launches flyer, impact and one-off
 * effects for a skill, and counts down repeated skill uses. OnCreate creates the event queue and
 * OnStart subscribes Animator_EventHandlers, resets the time scale and finds or adds an audio
 * actor, so both must run before the playback and event methods are used. Activating a skill
 * cluster stores it, highlights its tiles, hooks VfxEventHandler next to Animator_EventHandlers
 * and runs the cluster callback one frame later through the animator's sequence runner. Animator
 * events then flow back: SkillUse decrements the loop counter until the world-action hook fires,
 * and PopFlyerAndImpact launches flyers toward a tile chosen by skill type. Subclasses customise
 * the rest through the protected virtual hooks.
 */
namespace Game.Characters.Animators
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtarex.Aspects;
    using Ixtarex.Engine;
    using Ixtarex.Logs;
    using Ixtarex.Templates;
    using Ixtarex.Util;
    using Ixtarex.VSS;
    using Game.Animation.FlyerAnimator;
    using Game.BoardElements;
    using Game.Characters.Utils;
    using Game.Scripts;
    using Game.Scripts.CharacterSkills;
    using Game.Scripts.TapLogic;

    [Component("Animations/CharacterAnimationController", true)]
    public partial class CharacterAnimationController : Component, IBoardActivity
    {
        #region Constants

        public const string GenericStateMachineName = "Generic_InGame";

        public const string EventCelebrate = "Celebrate";

        public const string EventDisableForceAnimation = "DisableForceAnimation";

        public const string EventEnableForceAnimation = "EnableForceAnimation";

        public const string EventEnableForceAnimationSmooth = "EnableForceAnimationSmooth";

        public const string EventForceAnimationSequence = "ForceAnimationSequence";

        public const string EventForceAnimationSequenceNext = "ForceAnimationSequenceNext";

        public const string EventIdleEnd = "IdleEnd";

        public const string EventRandomHappiness = "RandomHappiness";

        public const string EventSkillCustomAction_1 = "SkillCustomAction_1";

        public const string EventSkillCustomAction_2 = "SkillCustomAction_2";

        public const string EventSkillReady = "SkillReady";

        public const string EventSkillUse = "SkillUse";

        public const string EventSkillUseEnded = "SkillUseEnded";

        public const string EventWave = "Wave";

        public const string EventLevelStartMagic = "LevelStartMagic";

        public const string LoopTwoAnimation = "LoopTwoAnimation";

        #endregion

        #region Fields

        /// <summary>
        /// Names waiting for RaiseEvent; stays null until OnCreate runs, so RaiseEvent must not be
        /// called before it.
        /// </summary>
        private List<string> RaiseEventQueue;

        private int idleAnimCount;

        private float idleWaitTime;

        /// <summary>
        /// Remaining SkillUse events before the skill counts as over; SkillOver decrements it and
        /// ends the skill at zero or below.
        /// </summary>
        private int skillUseLoop;

        /// <summary>
        /// The last forced clip and its settings (this through forceAnimationResetToIdleOnEnd) are
        /// kept so ReApplyAnimatorVariables can replay the same forced animation.
        /// </summary>
        private string forcedAnimationClip;

        private float forcedTime;

        private bool forceAnimationFrame;

        private int forceAnimationLoop;

        private bool forceAnimationResetToIdleOnEnd;

        private string forceAnimationSequenceEnd;

        private string forceAnimationSequenceIdle;

        private string forceAnimationSequenceStart;

        private string skillReadyIdleDefaultClipName;

        private string loopFirstAnimationName;

        private string loopSecondAnimationName;

        private Vector3 safeAreaMax;

        private Vector3 safeAreaMin;

        private Vector3 targetDestinationAbsolute;

        private bool isStopped;

        protected EventHandler onExecutingChanged;

        protected bool isExecuting;

        private AudioGlobalActorComponent audioGlobalActor;

        /// <summary>
        /// Both scales are set to 1 in OnStart together with the animator's GlobalTimeScale.
        /// </summary>
        private float currentGlobalTimeScale;

        private float previousGlobalTimeScale;

        private bool postponeSkillReady;

        /// <summary>
        /// Cleared by SkillOver when the last SkillUse of the skill arrives.
        /// </summary>
        private bool skillStarted;

        /// <summary>
        /// Reset to false each time a skill cluster is activated.
        /// </summary>
        private bool skillReady;

        /// <summary>
        /// Guard flags that let the end hooks run at most once while set.
        /// </summary>
        private bool animEarlyEnded;

        private bool animEnded;

        private readonly AnimationPathDirectionByNameContainer AnimationPathDirectionByNameContainer;

        /// <summary>
        /// The pending next-frame event from RaiseEvent; kept so a newer call can cancel it before
        /// scheduling another.
        /// </summary>
        private Coroutine skillCustomEventCoroutine;

        /// <summary>
        /// The cluster of the skill last activated; set before the subclasses' handling runs.
        /// </summary>
        protected Cluster skillCluster;

        protected Vector3 magicFxWorldPositionOffset;

        protected Vector3 magicFxExecute2WorldPositionOffset;

        #endregion

        #region Unity Editor

        public event Action OnPrepareSkillEvent;

        public event Action OnForceAnimationDisabled;

        public CharacterAnimatorComponent Animator { get; }

        public bool ApplyAnimatorsGlobalScaleOnVFX { set; private get; }

        public FlyerTemplateNameProvider FlyerTemplateNameProvider { get; }

        public int IdleAnimCount
        {
            set
            {
                // All these setters go through SetValue, which writes the field only when the
                // value differs.
                this.SetValue("IdleAnimCount", value, ref this.idleAnimCount);
            }
        }

        public float IdleWaitTime
        {
            set
            {
                this.SetValue("IdleWaitTime", value, ref this.idleWaitTime);
            }
        }

        public Vector3 SafeAreaMax
        {
            set
            {
                this.SetValue("SafeAreaMax", value, ref this.safeAreaMax);
            }
        }

        public Vector3 SafeAreaMin
        {
            set
            {
                this.SetValue("SafeAreaMin", value, ref this.safeAreaMin);
            }
        }

        public int SkillUseLoop
        {
            set
            {
                this.SetValue("SkillUseLoop", value, ref this.skillUseLoop);
            }
        }

        public Vector3 TargetDestinationAbsolute
        {
            set
            {
                this.SetValue("TargetDestinationAbsolute", value, ref this.targetDestinationAbsolute);
            }
        }

        [Choice("ClipName_Values")]
        public string ForcedAnimationClip
        {
            set
            {
                this.SetValue("ForcedAnimationClip", value, ref this.forcedAnimationClip);
            }
        }

        [PassCheckSum()]
        [TemplateIgnore(true)]
        private Dictionary<string, string> ClipName_Values
        {
            // Supplies the choice list named by the Choice attribute on ForcedAnimationClip; null
            // when there is no Animator.
            get
            {
                // Names come from the animator's original state, not from any state forced at run
                // time.
                return this.Animator?.OriginalState.GetClipNames();
            }
        }

        [Range(0f, 1f)]
        public float ForcedTime
        {
            set
            {
                this.SetValue("ForcedTime", value, ref this.forcedTime);
            }
        }

        public bool ForceAnimationFrame
        {
            set
            {
                this.SetValue("ForceAnimationFrame", value, ref this.forceAnimationFrame);
            }
        }

        public int ForceAnimationLoop
        {
            set
            {
                this.SetValue("ForceAnimationLoop", value, ref this.forceAnimationLoop);
            }
        }

        public bool ForceAnimationResetToIdleOnEnd
        {
            set
            {
                this.SetValue("ForceAnimationResetToIdleOnEnd", value, ref this.forceAnimationResetToIdleOnEnd);
            }
        }

        protected string ForceAnimationSequenceEnd
        {
            set
            {
                this.SetValue("ForceAnimationSequenceEnd", value, ref this.forceAnimationSequenceEnd);
            }
        }

        protected string ForceAnimationSequenceIdle
        {
            set
            {
                this.SetValue("ForceAnimationSequenceIdle", value, ref this.forceAnimationSequenceIdle);
            }
        }

        protected string ForceAnimationSequenceStart
        {
            set
            {
                this.SetValue("ForceAnimationSequenceStart", value, ref this.forceAnimationSequenceStart);
            }
        }

        public string SkillReadyIdleDefaultClipName
        {
            set
            {
                this.SetValue("SkillReadyIdleDefaultClipName", value, ref this.skillReadyIdleDefaultClipName);
            }
        }

        protected string LoopFirstAnimationName
        {
            set
            {
                this.SetValue(nameof(LoopFirstAnimationName), value, ref this.loopFirstAnimationName);
            }
        }

        protected string LoopSecondAnimationName
        {
            set
            {
                this.SetValue(nameof(LoopSecondAnimationName), value, ref this.loopSecondAnimationName);
            }
        }

        #endregion

        #region Character Management

        protected Character Character { get; private set; }

        /// <summary>
        /// Moves the destroy subscription from the old character to the new one, so a replaced
        /// character can no longer clear this controller. Passing the same character again
        /// unsubscribes and resubscribes it, leaving one subscription.
        /// </summary>
        public void SetCharacter(Character character)
        {
            if (this.Character != null)
                this.Character.DestroyedEvent -= this.OnCharacterDestroyed;

            this.Character = character;

            if (character != null)
            {
                character.DestroyedEvent += this.OnCharacterDestroyed;
            }
        }

        /// <summary>
        /// A destroyed character is dropped through SetCharacter, which also removes this handler
        /// from it.
        /// </summary>
        private void OnCharacterDestroyed()
        {
            this.SetCharacter(null);
        }
        #endregion

        #region Properties/ Fields

        public CharacterSkill CharacterSkill
        {
            get
            {
                // Null when no character is set, which makes TargetTile null as well.
                return this.Character?.Skill;
            }
        }

        #endregion

        #region IBoardActivity Implementation

        event EventHandler IBoardActivity.OnExecutingChanged
        {
            add { this.onExecutingChanged += value; }
            remove { this.onExecutingChanged -= value; }
        }

        bool IBoardActivity.IsExecuting
        {
            get
            {
                return this.IsExecuting;
            }
        }

        public virtual bool IsExecuting
        {
            get { return this.isExecuting; }
            // Listeners are notified only on a real change; setting the same value twice raises
            // nothing.
            set
            {
                if (this.isExecuting != value)
                {
                    this.isExecuting = value;

                    if (this.onExecutingChanged != null)
                    {
                        this.onExecutingChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        #endregion

        #region Game Objects

        public int FlyerCount { get; set; }

        public bool StartFlyerFxByDefault { get; set; }

        public Action<FlyerParameters> FlyerParametersModifier { get; set; }

        public GameObject SkillStartNode { get; set; }

        /// <summary>
        /// The board tile the character acts from.
        /// </summary>
        public Tile Tile { get; set; }

        /// <summary>
        /// The tile the skill aims at.
        /// </summary>
        public Tile TargetTile
        {
            // Null while no character or skill is attached.
            get { return this.CharacterSkill?.TargetTile; }
        }

        /// <summary>
        /// The level of the board the character acts on.
        /// </summary>
        protected Level ConnectedLevel
        {
            get { return this.Tile?.Level; }
        }

        protected bool IsModelStopped
        {
            get { return this.isStopped; }
        }

        /// <summary>
        /// The names of the skill's effect templates.
        /// </summary>
        public SkillTemplateNames SkillTemplateName { get; set; } = new SkillTemplateNames();

        public class SkillTemplateNames
        {
            /// <summary>
            /// The effect played where a flyer ends; none when empty.
            /// </summary>
            public string EndVfxKey { get; set; }
        }

        /// <summary>
        /// Runs an action on the controller of the object whose runner plays it.
        /// </summary>
        public class SelfCommand : SequenceCommand
        {
            private readonly Action<CharacterAnimationController> action;

            /// <summary>
            /// Lets a sequence call back into the controller once its earlier commands are done, as
            /// DisableAnimatorWithClip does after its delay.
            /// </summary>
            public SelfCommand(Action<CharacterAnimationController> action)
            {
                this.action = action;
            }

            public override bool Update(GameObject owner)
            {
                // The controller is looked up on the object passed to Update at that moment, not
                // captured when the command is built.
                this.action(owner.GetComponent<CharacterAnimationController>());
                return true;
            }
        }
        #endregion

        #region Methods

        #region Engine Methods

        /// <summary>
        /// The event queue must exist before any PlayCelebrate, PlayWave or RaiseEvent call.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            this.RaiseEventQueue = new List<string>();
        }

        public override void OnStart()
        {
            base.OnStart();

            // Subscribed here for the controller's lifetime; OnStop removes it.
            this.Animator.EventHandlers += this.Animator_EventHandlers;
            this.ApplyAnimatorsGlobalScaleOnVFX = true;

            // Lets a morphing subclass restore its own shape before play starts.
            this.EndMorph();
            // Spreads the first idle wait between characters: NextDouble in [0,1) gives 3 to just
            // under 6 seconds, e.g. 0.5 gives 4.5.
            this.idleWaitTime = 3f + (float)new System.Random().NextDouble() * 3f;

            this.isStopped = false;

            // The chained assignment sets the animator's scale and both stored scales to 1.
            this.currentGlobalTimeScale = this.previousGlobalTimeScale = this.Animator.GlobalTimeScale = 1;
            // Searches upward, then downward, and adds a new audio actor only when neither search
            // finds one.
            this.audioGlobalActor = this.GameObject.GetComponentInParent<AudioGlobalActorComponent>() ?? this.GameObject.GetComponentInChildren<AudioGlobalActorComponent>() ?? this.GameObject.AddComponent<AudioGlobalActorComponent>();
        }

        #endregion

        #region Character Management

        /// <summary>
        /// Subclasses overriding this should call the base so the cluster is stored, its tiles are
        /// highlighted and its callback still runs.
        /// </summary>
        protected virtual void OnSkillClusterActivated(Cluster cluster)
        {
            this.skillCluster = cluster;
            this.skillReady = false;

            this.HighlightTiles(cluster);

            // Removing before adding keeps exactly one subscription of each handler when clusters
            // activate repeatedly. Adding VfxEventHandler first makes it run before
            // Animator_EventHandlers for each animator event.
            this.Animator.EventHandlers -= this.VfxEventHandler;
            this.Animator.EventHandlers -= this.Animator_EventHandlers;

            this.Animator.EventHandlers += this.VfxEventHandler;
            this.Animator.EventHandlers += this.Animator_EventHandlers;

            // Start Particles
            this.StartVfx(cluster.SkillParticlesTemplateName);

            // Launch OnCluster Cluster
            this.OnClusterMatched(
                new Sequence()
                    .Add(new DelayFrames(1))
                    .AddCallback(() => { cluster.RunCallback(); }));
        }


        /// <summary>
        /// Turns off each cluster tile's own flyer and impact effect, then highlights it with the
        /// cluster's template.
        /// </summary>
        protected virtual void HighlightTiles(Cluster cluster)
        {
            foreach (Tile tile in cluster.TilesInCluster)
            {
                tile.StartFlyerAndImpactVFX = false;
                tile.Level.LevelRenderer.HighLight(tile, cluster.SkillTileHighlightTemplateName);
            }
        }

        #endregion

        #region PopVfx Override

        protected virtual void OverridePopVfx(Tile tile, string popVfxTemplateName)
        {
            Tile.OverridePopVfx = popVfxTemplateName;
        }

        /// <summary>
        /// Creates the effect under this character's scene node and hands it to the tile only when
        /// the template name is set and the object was created.
        /// </summary>
        protected virtual void PlayCustomPopVfx(Tile tile, string vfxTemplateName)
        {
            if (string.IsNullOrEmpty(vfxTemplateName)) return;

            SceneNodeComponent comp = this.GameObject.GetComponent<SceneNodeComponent>();

            this.LaunchInstantiator(vfxTemplateName, comp, vfxObj =>
            {
                if (vfxObj != null)
                {
                    tile.PlayCustomVfx(vfxObj, vfxTemplateName);
                }
            });
        }

        #endregion

        #region Flyer FX Methods

        /// <summary>
        /// Turns the animator to face the target tile before any flyer is launched. When
        /// StartFlyerFxByDefault is off no flyer is launched and OnClipEnd runs at once.
        /// </summary>
        public virtual void StartFlyerFX(Tile targetTile, Action OnClipEnd = null, Action<GameObject> flyerModifier = null)
        {
            Vector3 endWorldPosition = targetTile.GameObject.WorldPosition;
            this.Animator.OverrideRotation = Quaternion.LookRotation(endWorldPosition - this.GameObject.WorldPosition);

            if (this.StartFlyerFxByDefault)
            {
                this.StartFlyerFX(endWorldPosition, OnClipEnd, flyerModifier);
            }
            else
            {
                OnClipEnd?.Invoke();
            }
        }

        /// <summary>
        /// The flyer template depends on a tile chosen by skill type, not on endWorldPosition: a
        /// BattlefieldSkill uses the first neighbour of the character's tile, any other skill or an
        /// empty neighbour list uses the character's own tile. VfxEventHandler applies the same
        /// rule.
        /// </summary>
        public virtual void StartFlyerFX(Vector3 endWorldPosition, Action OnClipEnd = null, Action<GameObject> flyerModifier = null)
        {
            if (this.StartFlyerFxByDefault)
            {
                Tile target = null;

                if (this.CharacterSkill is BattlefieldSkill)
                {
                    List<Tile> neighbours = this.Tile.Neighbours;

                    if (neighbours.Count > 0)
                    {
                        target = neighbours[0];
                    }
                }

                if (target == null)
                {
                    target = this.Tile;
                }

                string template = this.FlyerTemplateNameProvider.GetFlyer(target.GameObject.WorldPosition);

                // The modifier is wrapped in a lambda so a null modifier is tolerated when the
                // flyer callback runs.
                this.StartFlyerFX(template, this.SkillStartNode.WorldPosition, endWorldPosition, OnClipEnd, gameObj => flyerModifier?.Invoke(gameObj));
            }
            else
            {
                OnClipEnd?.Invoke();
            }
        }

        /// <summary>
        /// Needs SkillStartNode for the other overloads and an Animator that is an
        /// AnimatorInstantiator; the cast fails otherwise.
        /// </summary>
        public virtual void StartFlyerFX(string flyerTemplateName, Vector3 startWorldPosition, Vector3 endWorldPosition, Action OnClipEnd = null, Action<GameObject> FlyerModifier = null)
        {
            // Pop Flyer
            ((AnimatorInstantiator)this.Animator).LaunchFlyers(
                this.FlyerCount,
                startWorldPosition,
                endWorldPosition,
                flyerTemplateName,
                gameObj =>
                {
                    // Each launched flyer reports its end to OnFlyerEnd, which plays the end
                    // effect once per flyer.
                    gameObj.GetComponent<Flyer>().OnEnd += this.OnFlyerEnd;
                    FlyerModifier?.Invoke(gameObj);
                }
            );

            // Call Transition
            Sequence sequence = new Sequence()
                .Add(new DelayFrames(1))
                .AddCallback(() => OnClipEnd?.Invoke());

            // OnClipEnd is queued one frame later on the sequence runner right after the launch,
            // without waiting for the flyers to arrive.
            this.OnClipEnded(
                sequence
            );
        }

        public virtual void StartImpactFX(Tile targetTile, Action OnClipEnd = null)
        {
            Vector3 endWorldPosition = targetTile.GameObject.WorldPosition;
            StartImpactFX(endWorldPosition, OnClipEnd);
        }

        /// <summary>
        /// The template is chosen from the skill's target tile position, not from endWorldPosition,
        /// so a character with no skill target cannot use it.
        /// </summary>
        public virtual void StartImpactFX(Vector3 endWorldPosition, Action OnClipEnd = null)
        {
            string template = this.FlyerTemplateNameProvider.GetTileImpact(this.TargetTile.GameObject.WorldPosition);

            ((AnimatorInstantiator)this.Animator).LaunchFlyers(
                this.FlyerCount,
                this.SkillStartNode.WorldPosition,
                endWorldPosition,
                template,
                OnImpactVfxInstantiationSuccessful: impactVfxObj =>
                {
                    // Remove Impact Colliders
                    RemoveComponentsRecursively<LegacyColliderComponent>(impactVfxObj);

                    // Call Transition
                    Sequence sequence = new Sequence()
                        .Add(new DelayFrames(1))
                        .AddCallback(() =>
                        {
                            // OnClipEnd is tied to the impact object's creation callback, so it
                            // runs one frame after that object exists and has had its colliders
                            // removed.
                            OnClipEnd?.Invoke();
                        });

                    this.OnClipEnded(
                        sequence
                    );
                }
            );
        }

        /// <summary>
        /// Plays SkillTemplateName.EndVfxKey at the character; nothing happens when the key is null
        /// or empty.
        /// </summary>
        public void OnFlyerEnd()
        {
            StartVfx(this.SkillTemplateName.EndVfxKey);
        }

        private void OnAnimationEarlyEnd()
        {
            if (this.animEarlyEnded) return;

            this.animEarlyEnded = true;
            this.OnAnimationEarlyEnd(this.CharacterSkill);
        }

        private void OnAnimationEnd()
        {
            if (this.animEnded) return;

            this.animEnded = true;
            this.OnAnimationEnd(this.Character);
        }

        /// <summary>
        /// Called for every SkillUse event. With skillUseLoop 2 the first event leaves 1 and does
        /// nothing more; the second leaves 0, calls OnWorldActionEndedHandler with the skill's
        /// target tile and clears skillStarted. A starting value of 0 goes to -1 and ends the skill
        /// on the first event.
        /// </summary>
        private void SkillOver()
        {
            this.SkillUseLoop = this.skillUseLoop - 1;

            if (this.skillUseLoop <= 0)
            {
                // Needs a character with a skill at this point; CharacterSkill is dereferenced
                // directly here.
                this.OnWorldActionEndedHandler(this.CharacterSkill, this.CharacterSkill.TargetTile);
                this.skillStarted = false;
            }
        }

        protected virtual void OnAnimationEarlyEnd(CharacterSkill skill)
        {
        }

        protected virtual void OnAnimationEnd(Character character)
        {
        }

        /// <summary>
        /// The skill's world action is over on its target tile.
        /// </summary>
        protected virtual void OnWorldActionEndedHandler(CharacterSkill skill, Tile targetTile)
        {
        }

        /// <summary>
        /// Plays the sequence that follows a matched cluster.
        /// </summary>
        protected virtual void OnClusterMatched(Sequence sequence)
        {
            // Pushes onto the animator's own runner, so the sequence advances with the animator.
            this.Animator.SequenceRunner.PushAndRun(sequence);
        }

        /// <summary>
        /// Plays the sequence that follows the end of a clip.
        /// </summary>
        protected virtual void OnClipEnded(Sequence sequence)
        {
            this.Animator.SequenceRunner.PushAndRun(sequence);
        }

        /// <summary>
        /// A morphing character returns to its own shape; the others have none to end.
        /// </summary>
        protected virtual void EndMorph()
        {
        }

        #endregion

        #region Vfx Methods

        private void LaunchInstantiator(string templateName)
        {
            this.LaunchInstantiator(templateName, this.GameObject.GetComponent<SceneNodeComponent>(), null);
        }

        /// <summary>
        /// Makes an object from the template under the node's object (the character's own when
        /// none) and hands it to the callback.
        /// </summary>
        private void LaunchInstantiator(string templateName, SceneNodeComponent node, Action<GameObject> onInstantiated)
        {
            // Falls back to the character's object when no node is given.
            GameObject parent = node?.GameObject ?? this.GameObject;
            // Takes Result synchronously, so creation completes before the child is attached and
            // the callback runs.
            GameObject instance = parent.World.CreateAsync(templateName).Result;

            if (instance != null)
                parent.AddChild(instance);

            // The callback is invoked even when creation returned null, so callbacks must check
            // for it, as PlayCustomPopVfx does.
            onInstantiated?.Invoke(instance);
        }

        private void StartVfx(string vfxName)
        {
            // If source Vfx name is null return nothing
            if (string.IsNullOrEmpty(vfxName))
                return;

            // Launch Instantiation
            this.LaunchInstantiator(vfxName);
        }

        private static void RemoveComponentsRecursively<T>(GameObject gameObject) where T : Component
        {
            // ToList copies the components first so removing them does not alter the collection
            // being iterated; children are then handled depth first.
            foreach (T component in gameObject.GetComponents<T>().ToList())
                gameObject.RemoveComponent(component);

            foreach (GameObject child in gameObject.Children)
                RemoveComponentsRecursively<T>(child);
        }

        private void StopVfx(GameObject vfxObject)
        {
            vfxObject.Destroy();
        }

        private void StopAllVfx()
        {
            return;
        }

        /// <summary>
        /// Only subscribed once a skill cluster has been activated.
        /// </summary>
        private void VfxEventHandler(object sender, AnimatorEventArgs e)
        {
            switch (e.Name)
            {
                case "Idle":
                    this.StopAllVfx();
                    break;

                case "00_FLW_Trs":
                case "02_att_Pose":
                    // Writes through the IdleAnimCount setter, so nothing changes when the count
                    // already holds this value.
                    this.IdleAnimCount = -999;
                    break;

                case "PopFlyerAndImpact":
                    Tile target = null;

                    if (this.CharacterSkill is BattlefieldSkill)
                    {
                        List<Tile> neighbours = this.Tile.Neighbours;

                        if (neighbours.Count > 0)
                        {
                            target = neighbours[0];
                        }
                    }

                    if (target == null)
                    {
                        target = this.Tile;
                    }

                    // Same target rule as StartFlyerFX(Vector3): first neighbour for a
                    // BattlefieldSkill, otherwise the character's own tile.
                    string template = this.FlyerTemplateNameProvider.GetFlyer(target.GameObject.WorldPosition);

                    // Pop Flyer
                    ((AnimatorInstantiator)e.Animator).LaunchFlyers(
                        this.FlyerCount,
                        this.SkillStartNode.WorldPosition,
                        this.ConnectedLevel.getWorldPosition(target) + new Vector3(0, 30, 0),
                        template
                    );
                    break;
            }
        }

        #endregion

        #region Animator Methods

        /// <summary>
        /// Ends idle, then replays the stored forced clip with its stored time, pose, loop and
        /// reset settings; smooth stays off, so EnableForceAnimation is raised.
        /// </summary>
        private void ReApplyAnimatorVariables()
        {
            this.Animator.RaiseEvent("IdleEnd");
            this.ForceAnimation(this.forcedAnimationClip, this.forcedTime, this.forceAnimationFrame, this.forceAnimationLoop, this.forceAnimationResetToIdleOnEnd);
        }

        /// <summary>
        /// Raises a queued skill event on the animator, from the next frame.
        /// </summary>
        private IEnumerator AddSkillCustomEvent(string eventName)
        {
            // Yielding once defers the event by one coroutine step, so it is not raised within the
            // current call.
            yield return null;
            this.Animator.RaiseEvent(eventName);
        }

        #endregion

        public override void OnStop()
        {
            // Removes the handler added in OnStart; skipped while the model counts as stopped.
            if (!this.IsModelStopped)
            {
                this.StopAllVfx();
                this.Animator.EventHandlers -= this.Animator_EventHandlers;
            }

            base.OnStop();
        }

        /// <summary>
        /// Helper class to call animation events BoardAction.
        /// </summary>
        /// <param name="eventName">An event who will be parse by animation event.</param>
        public void HandleEvent(string eventName)
        {
            // Only an embedded animator on the same object as the Animator is used, and the call does
            // nothing when none exists. The collected results are discarded.
            EmbeddedAnimatorComponent embed = this.GameObject.GetComponents<EmbeddedAnimatorComponent>().FirstOrDefault(compo => compo.GameObject == this.Animator.GameObject);

            if (embed == null)
            {
                return;
            }

            var eventargs = new AnimatorEventArgs(eventName, 0);
            var result = new List<string>();
            embed.HandlingMonoBehaviourCallbackOnAnimatorEvent(this.GameObject, eventargs, result.Add);
        }

        /// <summary>
        /// Overrides that do not call the base lose the SkillUse countdown and the world-action
        /// hook that follows it.
        /// </summary>
        protected virtual void Animator_EventHandlers(object sender, AnimatorEventArgs eventArgs)
        {
            switch (eventArgs.Name)
            {
                case EventSkillUse:
                    this.SkillOver();
                    break;
            }
        }

        #region set events methods
        /// <summary>
        /// Set the character pause.
        /// </summary>
        public void PauseAnimation()
        {
            this.Animator.GlobalTimeScale = 0;
        }

        /// <summary>
        /// Set resume to the animation.
        /// </summary>
        public void ResumeAnimation()
        {
            // Always restores scale 1, not whatever scale was in use before PauseAnimation set it
            // to 0.
            this.Animator.GlobalTimeScale = 1;
        }

        /// <summary>
        /// Set the reset to idle.
        /// </summary>
        public void ResetToIdle()
        {
            // Raises the event directly on the animator; the stored forced-clip fields keep their
            // values.
            this.Animator.RaiseEvent("DisableForceAnimation");
        }

        /// <summary>
        /// Force animation to <paramref name="clipName"/> at <paramref name="frameNumber"/>.
        /// </summary>
        public void ForceAnimationAtFrame(string clipName, int frameNumber)
        {
            // Converts frames to time at 60 per second: frame 30 gives 0.5, frame 60 gives 1.0;
            // the pose flag is on.
            this.ForceAnimation(clipName, frameNumber * (1.0f / 60.0f), true);
        }

        /// <summary>
        /// Stops current animation after <paramref name="timeMS"/> millisecond delay and disables current animation with <paramref name="clipName"/>.
        /// </summary>
        public void DisableAnimatorWithClip(string clipName, float timeMS = 0f)
        {
            // The delay is drawn between timeMS - 50 and timeMS + 49 whole milliseconds: timeMS
            // 500 gives 450 to 549.
            Sequence endSequence = new Sequence()
                .Add(new DelayMs(new System.Random().Next((int)(timeMS - 50f), (int)(timeMS + 50f))))
                .Add(new SelfCommand(s => {
                    // Forces the clip at time 0 without pose, looping with -1, without returning
                    // to idle, using the smooth transition event.
                    s.ForceAnimation(clipName, 0, false, -1, false, true);
                }));

            this.Animator.SequenceRunner.PushAndRun(endSequence);
        }

        /// <summary>
        /// Forces the animation by directly playing a clip.
        /// "EnableForceAnimation" and "DisableForceAnimation" will change the state, this is to directly play a clip
        /// </summary>
        /// <param name="clipName"> the clip you want to play in the animator</param>
        /// <param name="normalizedTime">use time from \[0,1] of the clip</param>
        /// <param name="pose">sets the character to the pose of the normalized time of the clip</param>
        /// <param name="loop">-1 is infinite loop. loop is called if clipName is in animation list  </param>
        /// <param name="resetToIdleOnEnd">returns the character on idle when the animation ends (if the animation is looping it won't go to Idle)</param>
        /// <param name="smooth">smooth transition between current animation and the forced animation</param>
        public void ForceAnimation(string clipName, float normalizedTime = 0, bool pose = true, int loop = 0, bool resetToIdleOnEnd = true, bool smooth = false)
        {
            // The enable event is raised before the parameters are stored; the stored values also
            // feed ReApplyAnimatorVariables.
            if (smooth)
            {
                this.Animator.RaiseEvent("EnableForceAnimationSmooth");
            }
            else
            {
                this.Animator.RaiseEvent("EnableForceAnimation");
            }

            this.ForcedAnimationClip = clipName;
            this.ForcedTime = normalizedTime;
            this.ForceAnimationFrame = pose;
            this.ForceAnimationLoop = loop;
            this.ForceAnimationResetToIdleOnEnd = resetToIdleOnEnd;
        }

        /// <summary>
        /// Forces the animation by directly playing a clip.
        /// "EnableForceAnimation" and "DisableForceAnimation" will change the state, this is to directly play a clip
        /// </summary>
        public void ForceAnimationSequence(string start, string idle, string end)
        {
            // The three clip names are stored before the event is raised, so the animator sees the
            // new names when it handles it.
            this.ForceAnimationSequenceIdle = idle;
            this.ForceAnimationSequenceStart = start;
            this.ForceAnimationSequenceEnd = end;

            this.Animator.RaiseEvent(EventForceAnimationSequence);
        }

        /// <summary>
        /// Forces the animation by directly playing a clip.
        /// "EnableForceAnimation" and "DisableForceAnimation" will change the state, this is to directly play a clip
        /// </summary>
        public void LoopTwoAnimations(string animationClip1, string animationClip2)
        {
            // Stores both clip names, then forces the clip named by the LoopTwoAnimation constant
            // with the default time, pose, loop and reset settings.
            this.LoopFirstAnimationName = animationClip1;
            this.LoopSecondAnimationName = animationClip2;
            this.ForceAnimation(LoopTwoAnimation);
        }

        /// <summary>
        /// Moves a sequence started by ForceAnimationSequence to its next step.
        /// </summary>
        public void ForceAnimationSequenceNext()
        {
            this.Animator.RaiseEvent(EventForceAnimationSequenceNext);
        }

        /// <summary>
        /// These three raise their events directly on the animator, unlike PlayCelebrate, PlayWave
        /// and PlayRandomHappiness, which go through RaiseEvent.
        /// </summary>
        public void PlayUseSkill()
        {
            this.Animator.RaiseEvent(EventSkillUse);
        }

        public void PlaySkillReady()
        {
            this.Animator.RaiseEvent(EventSkillReady);
        }

        public void PlayerLevelStartMagic()
        {
           this.Animator.RaiseEvent(EventLevelStartMagic);
        }

        /// <summary>
        /// With the default false, the event name is queued only when the queue is empty; see
        /// RaiseEvent.
        /// </summary>
        public void PlayCelebrate(bool forceOnSkill = false)
        {
            this.RaiseEvent(EventCelebrate, forceOnSkill);
        }

        public void PlayWave(bool forceOnSkill = false)
        {
            this.RaiseEvent(EventWave, forceOnSkill);
        }

        public void PlayRandomHappiness(bool forceOnSkill = false)
        {
            this.RaiseEvent(EventRandomHappiness, forceOnSkill);
        }

        /// <summary>
        /// When forced, or when the queue is empty, the name is appended to the queue. Otherwise
        /// any pending coroutine is cancelled and a new one is added to this object that raises the
        /// first queued name, not eventName, on the animator one step later.
        /// </summary>
        public void RaiseEvent(string eventName, bool forceOnSkill = true)
        {
            if (forceOnSkill || this.RaiseEventQueue.Count == 0)
            {
                this.RaiseEventQueue.Add(eventName);
            }
            else
            {
                this.skillCustomEventCoroutine?.Cancel();
                this.skillCustomEventCoroutine = new Coroutine(this.AddSkillCustomEvent(this.RaiseEventQueue[0]));
                this.GameObject.AddComponent(this.skillCustomEventCoroutine);
            }
        }

        #endregion

        #region Graphics Methods

        /// <summary>
        /// These overloads write the field only when the new value differs; the name argument is
        /// not used.
        /// </summary>
        private void SetValue(string name, Vector3 newValue, ref Vector3 propValue)
        {
            if (propValue == newValue)
                return;

            propValue = newValue;
        }

        private void SetValue(string name, string newValue, ref string propValue)
        {
            if (propValue == newValue)
                return;

            propValue = newValue;
        }

        private void SetValue(string name, float newValue, ref float propValue)
        {
            if (propValue == newValue)
                return;

            propValue = newValue;
        }

        private void SetValue(string name, int newValue, ref int propValue)
        {
            if (propValue == newValue)
                return;

            propValue = newValue;
        }

        private void SetValue(string name, bool newValue, ref bool propValue)
        {
            if (propValue == newValue)
                return;

            propValue = newValue;
        }

        #endregion
        #endregion

        /// <summary>
        /// The skill animations the character plays, by name, with their effects and sound.
        /// </summary>
        public Dictionary<string, (List<string> Fxs, string Sound)> SkillAnimations { get; } = new Dictionary<string, (List<string> Fxs, string Sound)>();

        /// <summary>
        /// A null name is stored under the empty key, and a name already present has its entry
        /// replaced.
        /// </summary>
        public void AddSkillAnimation(string animationName, List<string> fxs, string sound)
        {
            SkillAnimations[animationName ?? string.Empty] = (fxs, sound);
        }

        /// <summary>
        /// Plays a clip of the character: onStarted runs as it is forced, onEnded once the animator
        /// tells that this clip has ended.
        /// </summary>
        public void PlayTargetClip(string clipName, Action onStarted = null, Action onEnded = null)
        {
            if (onEnded != null)
            {
                // Declared as null first so the lambda can refer to itself and unsubscribe.
                AnimatorEventHandler clipEnd = null;
                clipEnd = (sender, e) =>
                {
                    // Ignores every event except the clip-end event for this exact clip, so ends
                    // of other clips leave the handler in place.
                    if (e.Name != AnimatorEventArgs.ClipEnd || e.ClipNameWithoutFramework != clipName)
                        return;
                    // Unsubscribes before calling onEnded, so onEnded runs at most once even if
                    // the clip ends again.
                    this.Animator.EventHandlers -= clipEnd;
                    onEnded();
                };
                // Subscribed before the clip is forced so that an end event raised while forcing
                // is not missed; if the clip never ends, the handler stays subscribed.
                this.Animator.EventHandlers += clipEnd;
            }
            this.ForceAnimation(clipName);
            // Runs after the force parameters are stored, so onStarted sees the new clip as the
            // forced one.
            onStarted?.Invoke();
        }
    }
}
