/*
 * Runs a painting powerup driven by animator events. The trail event picks a ball to paint, blocks
 * input and marks the activity as executing on first use, and starts a trail effect. Each splash
 * event retags a ball with the color looked up from TagToPaint, counts down remainingNumOfPaint,
 * and destroys the parent destructible at zero. The stop event ends execution. IsExecuting darkens
 * or restores the paintable tiles and notifies IBoardActivity listeners.
 */
namespace Game.Scripts
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Game.BoardEffects;
    using Game.Components;
    using Game.DataTables;
    using Game.Scripts.Destructible;
    using Game.Scripts.Powerups;
    using Ixtarex.Engine;
    using Ixtarex.Templates;
    using Ixtarex.Util;
    using Ixtarex.VSS;
    using Game.BoardElements;

    public partial class PaintingBucket : Powerup, IBoardActivity
    {
        /// <summary>
        /// Each assignment subscribes the handler on the new animator. A null value is stored
        /// without subscribing.
        /// </summary>
        public EmbeddedAnimatorComponent Animator
        {
            set
            {
                animator = value;
                InitAnimator();
            }
        }

        public List<Tile> PaintableTiles;

        private InputBlockScope inputBlock=null;

        private DataTables.ItemData itemToPaint;
        
        private EmbeddedAnimatorComponent animator;

        private Level level;
        private Tile tile;

        private Destructible.DestructibleItem destructible;

        public int NumOfPaint { get; }

        private int remainingNumOfPaint;

        /// <summary>
        /// Setting the tag immediately looks up the matching item data, so itemToPaint follows the
        /// latest tag.
        /// </summary>
        private string tagToPaint;
        public string TagToPaint
        {
            set
            {
                tagToPaint = value;
                InitItemToPaint();
            }
        }

        private int replacedBalls;
        private string trailTemplateName;

        public string TrailTemplateName
        {
            set { this.trailTemplateName = value; }
        }

        private string splashTemplateName;

        public string SplashTemplateName
        {
            set { this.splashTemplateName = value; }
        }

        private const float spawnOffset = 0.01f;

        private TapExecutionDelay tapExecutionDelay;

        /// <summary>
        /// Looks up the InputHandler on the grandparent object. It returns null only when this
        /// component has no GameObject.
        /// </summary>
        private Game.Components.InputHandler inputHandler
        {
            get
            {
                if (GameObject != null)
                {
                    return GameObject.Parent.Parent.Components.Get<Game.Components.InputHandler>(true);
                }
                else
                {
                    return null;
                }
            }
        }

        public override void OnStart()
        {
            base.OnStart();
            // Requires the parent to carry a DestructibleItem. OnDestroy later unsubscribes
            // without a null check.
            destructible = GameObject.Parent.Components.Get<Destructible.DestructibleItem>();
            destructible.OnBeforeDestroyed += OnBeforeHit;
            tapExecutionDelay = GameObject.GetComponent<TapExecutionDelay>();

            // Covers the case where TagToPaint was never assigned by looking up data for whatever
            // tagToPaint currently holds.
            if (itemToPaint == null)
            {
                InitItemToPaint();
            }

            level = Find.First<Level>();
        }

        private bool isExecuting;
        /// <summary>
        /// Only real changes act. Switching on darkens the lit paintable tiles and switching off
        /// resets their darkening; then the field is updated and onExecutingChanged is raised with
        /// a null sender. PaintableTiles must be set before the first change.
        /// </summary>
        public bool IsExecuting
        {
            set
            {
                if (isExecuting != value)
                {
                    if (isExecuting == false)
                    {
                        foreach (var tile in PaintableTiles)
                        {
                            var component = tile.GameObject.GetComponent<TileLightUp>();
                            component?.DarkenOnlyIfTileIsLit();
                        }
                    }
                    else
                    {
                        foreach (var tile in PaintableTiles)
                        {
                            var component = tile.GameObject.GetComponent<TileLightUp>();
                            component?.ResetDarkening();
                        }
                    }
                    isExecuting = value;

                    if (onExecutingChanged != null)
                    {
                        onExecutingChanged(null, EventArgs.Empty);
                    }
                }
            }
        }

        bool IBoardActivity.IsExecuting => isExecuting;

        /// <summary>
        /// Also leaves the input block taken when painting began, if one was taken.
        /// </summary>
        protected override void OnStopPowerup()
        {
            base.OnStopPowerup();
            if (destructible != null)
            {
                destructible.OnBeforeDestroyed -= OnBeforeHit;
            }

            if (inputBlock != null) inputBlock.Leave();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            destructible.OnBeforeDestroyed -= OnBeforeHit;
        }

        /// <summary>
        /// With no paint left, the powerup is hidden first. Then, while not executing, a hit
        /// destructible carrying a BucketComponent registers this bucket as a collection source.
        /// </summary>
        private void OnBeforeHit(DestructibleItem di)
        {
            if (remainingNumOfPaint == 0)
            {
                OnStopPowerup(); // hide powerup
            }

            var bucketComponent = di.GameObject.GetComponent<BucketComponent>();
            if (bucketComponent != null && isExecuting == false)
            {
                bucketComponent.AddCollectionSource(this);
            }
        }

        protected EventHandler onExecutingChanged;

        event EventHandler IBoardActivity.OnExecutingChanged
        {
            add
            {
                onExecutingChanged += value;
            }

            remove
            {
                onExecutingChanged -= value;
            }
        }

        private void Animator_EventHandlers(object sender, AnimatorEventArgs e)
        {
            Tile targetTile = null;
            // Tags of the balls this bucket may paint, read from the owner description.
            var itempaints = ownerDescription.GetArray<string>("g");
            switch (e.name)
            {
                case PowerupEvents.FX_TRAIL:
                    var sources = BallTapLogic.collectSourcesToCluster;
                    // The trail rotation is -90 when a "BucketR" object is found under the
                    // grandparent, otherwise 90. It is passed to the trail template as a string.
                    var rot = GameObject.Parent.Parent.Find("BucketR", true) != null ? -90.0f : 90.0f;
                    var dmgs = GameObject.Parent.Components.Get<Destructible.DestructibleItem>().DestructionABCompatible.EnumerateComponents<DestructibleSubItem>();

                    var tgtBall = GameObject.Parent.Components.Get<DestructibleAction>().Target;
                    // Subjects of the destruction sub-items whose views collide with the action's
                    // target shape. The Distinct copy is used for membership tests against tapped
                    // sources.
                    var tilesCollidedWithObjectBucketDestructible = dmgs.Where(dsi => tgtBall.Collides(dsi.View)).Select(dsi => dsi.Subject);
                    var distinctTilesCollidedWithObjBucket = tilesCollidedWithObjectBucketDestructible.Distinct();

                    // First choice: any tile colliding with the target shape whose tag is
                    // paintable.
                    targetTile = BallUtil.GetTilesCollidingWithShape(tgtBall).Where(t => itempaints.Contains(t.Tag)).FirstOrDefault();

                    // try fetching the first ball tapped (that can be painted in the same color as the bucket)
                    if (isExecuting == false || targetTile == null)
                    {
                        // Before execution starts, this replaces the first choice even when one
                        // was found. It can set the target back to null when no tapped source
                        // matches both tagToPaint and the collided subjects.
                        if (sources != null)
                        {
                            targetTile = sources.FirstOrDefault(t => t.Owner.Tag.Equals(tagToPaint) && distinctTilesCollidedWithObjBucket.Contains(t.Owner));
                        }
                    }

                    // try fetching any other ball that can be painted in the same color as the bucket
                    if (isExecuting == false)
                    {
                        targetTile = targetTile ?? tilesCollidedWithObjectBucketDestructible.Where(t => itempaints.Contains(t.Tag)).FirstOrDefault();
                    }

                    // if no balls found end painting action
                    if (targetTile == null)
                    {
                        // When nothing is found on a first trail, this stop happens before any
                        // input is blocked.
                        OnStopPowerup();
                        return;
                    }

                    // look for a neighbour tile that can be painted
                    var targetNeighbourTile = TileUtil.Neighbours(targetTile).Where(t => itempaints.Contains(t.Tag)).FirstOrDefault();
                    // A paintable neighbour takes precedence, so the painted ball may differ from
                    // the one the bucket touched.
                    if (targetNeighbourTile != null)
                    {
                        targetTile = targetNeighbourTile;
                    }
                    if (isExecuting == false)
                    {
                        // First trail only. Input is blocked through both InputBlockScope and
                        // Level.BlockInput. The level's tap collision tests are switched off, or,
                        // without a cached level, the whole game state is suspended. Setting
                        // IsExecuting last darkens the paintable tiles and stops later trails from
                        // blocking again.
                        inputBlock = InputBlockScope.Get();
                        Level.BlockInput(PowerupEvents.BlockInputForBucket);
                        if (this.level != null)
                        {
                            this.level.tapCollisionsTests = false;
                        }
                        else
                        {
                            Scene.GetManager<GameStateManager>().State = GameStateManager.GameState.Suspend;
                        }
                        inputHandler.OnInput += InputHandler_OnInput;
                        IsExecuting = true;
                    }

                    // generate trail only on the ball the bucket tapped on
                    if (targetTile != null && tagToPaint.Equals(targetTile.Tag))
                    {
                        // A single-tile chain colored with tagToPaint goes to the UpdateTrail
                        // coroutine together with this object. The template receives the rotation,
                        // the target tile ID and the trail name.
                        Chain chain = new Chain();
                        chain.Add(targetTile);
                        chain.Color = tagToPaint;
                        GameObject.StartTemplate(Template.Get(PowerupEvents.FX_TEMPLATE_LL + trailTemplateName), false, rot.ToString(), "" + targetTile.ID, trailTemplateName);
                        State.StartCoroutine(UpdateTrail(GameObject, targetTile, chain));
                    }
                    break;

                case PowerupEvents.FX_SPLASH:
                    // The first tapped source already of the bucket's color. It is null both when
                    // none matches and when no sources are recorded.
                    var pickTile = BallTapLogic.collectSourcesToCluster?.FirstOrDefault(t => t.Owner.Tag.Equals(tagToPaint));
                    bool bucketDestrRender = GameObject.Parent.Components.Get<Destructible.DestructibleItem>().DestructionABCompatible.GetComponent<RenderComponent>().Running;
                    bool bucketRender = GameObject.Parent.GetComponent<RenderComponent>().Running;
                    // The splash effect plays only while both the bucket and its destruction
                    // object are rendering, and only when a matching source exists or no tap
                    // sources are recorded at all.
                    if (bucketRender == true && bucketDestrRender == true && (pickTile != null || BallTapLogic.collectSourcesToCluster == null))
                    {
                        GameObject.StartTemplate(Template.Get(PowerupEvents.FX_TEMPLATE_LL + splashTemplateName), false);
                    }
                    // Counted on every splash, whether or not a ball is retagged.
                    ++replacedBalls;
                    if (pickTile != null || BallTapLogic.collectSourcesToCluster == null)
                    {
                        if (pickTile != null && pickTile.Tag.Equals(PowerupEvents.BUCKET_BLINK))  //seagull was picked before the bucket, replace with regular ball if just swapped
                        {
                            tile.GameObject.GetComponent<BallComponent>().Tag = "Painted" + itemToPaint.tag;
                        }
                        else
                        {
                            tile.GameObject.GetComponent<BallComponent>().Tag = itemToPaint.tag;
                            GameSFX.Play("PaintedBallSplash", 0.4f, false, 0.8f);
                        }
                    }
                    // The parent destructible is destroyed when the count reaches zero, and only
                    // then are tap collision tests restored on the level.
                    if (--remainingNumOfPaint == 0)
                    {
                        var destruction = GameObject.Parent.Components.Get<Destructible.DestructibleItem>();
                        DestructibleManager.Destroy(destruction, AttackCommand.FLAGS_NOT_ANIM_TIME_SIZE);
                    }

                    if (this.level != null && remainingNumOfPaint == 0)
                    {
                        this.level.tapCollisionsTests = true;
                    }
                    break;

                case PowerupEvents.FX_STOP:
                    IsExecuting = false; // painting is over, enable powerup collision detection again
                    OnStopPowerup();
                    break;
            }
        }

        /// <summary>
        /// Stores whatever Description.FindBy returns for the tag. OnStart calls this again only
        /// while itemToPaint is still null.
        /// </summary>
        private void InitItemToPaint()
        {
            itemToPaint = Description.FindBy("tag", tagToPaint);
        }

        private void InitAnimator()
        {
            if (animator != null)
            {
                animator.EventHandlers += Animator_EventHandlers;
            }
        }
    }
}
