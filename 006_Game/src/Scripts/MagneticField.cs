/*
 * Pulls nearby tiles toward this object as a magnetic effect driven by animation events. Switch
 * plays an on or off animation, chosen by whether the trigger collider is enabled.
 * MagneticSwitch_EventHandlers dispatches the animation events HandleOn, HandleOff,
 * TileMagneticEffect and TilePullEffect to enable the collider, turn the field off, gather
 * overlapping tiles, or apply a rotational pull through the board's movement effect. Tiles with an
 * enabled pressure defence are held as static and made to ignore hits. Other non-crate tiles get a
 * spring joint to this object after a wait, then a position tween and a later freeze. HandleOff
 * and OnStop undo the shared state: pending coroutines, joints and static tiles.
 */
using Game.BoardEffects;
using Ixtarex.Engine;
using Ixtarex.Aspects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Game.Scripts.TapLogic;

namespace Game.Scripts
{
    [Component("Scripts/MagneticField")]
    public class MagneticField : Component
    {
        #region Exposed Properties
        /// <summary>
        /// The four joint settings are applied to each spring joint made in CollectAffectedTiles;
        /// unlike the wave settings below, OnStart does not overwrite them.
        /// </summary>
        public bool JointEnableCollision { set; private get; }
        
        public float JointDistance { set; private get; }

        public float JointDampingRatio { set; private get; }

        public float JointFrequency { set; private get; }

        /// <summary>
        /// OnStart replaces Frequency, Amplitude, MinWave, MaxWave, ContinuousForce, FreezeDelay
        /// and On with the story mode magnetic field settings.
        /// </summary>
        public float Frequency { private get; set; }

        public float Amplitude { set; private get; }

        public float MinWave { set; private get; }

        public float MaxWave { set; private get; }

        /// <summary>
        /// Used only as the first argument to Wait before each tile's joint is made.
        /// </summary>
        public float ContinuousForce { set; private get; }

        /// <summary>
        /// HandleDelayedTileFreeze waits this many seconds, through TimeSpan.FromSeconds, before
        /// disabling a tile's joints and simulation.
        /// </summary>
        public float FreezeDelay { set; private get; }

        public EmbeddedAnimatorComponent MagneticFieldAnimator { set; private get; }

        public bool On { private get; set; }

        public CircleCollider2D MagneticEffectCollider => magneticEffectCollider;

        #endregion

        #region External References
        /// <summary>
        /// Direct cast: throws InvalidCastException if the game's board effect is of another type.
        /// </summary>
        TileMovementEffect tileMovementEffect => (TileMovementEffect)Slot.Agent.Game.GameLogic.BoardEffect;

        FreeBlastTapLogic freeBlastTapLogic => Slot.Agent.Game.GameLogic.DirectTapLogic as FreeBlastTapLogic;
        #endregion

        #region Private Members
        CircleCollider2D magneticEffectCollider;
        /// <summary>
        /// Every tile picked up since the last HandleOff; CollectAffectedTiles uses it to skip
        /// tiles it has already handled, and HandleOff clears it.
        /// </summary>
        List<Tile> containedTiles = new List<Tile>();
        /// <summary>
        /// Contained tiles whose pressure defence was enabled; they get IgnoreHits while the field
        /// is on, and HandleOff and OnStop only reset that flag without emptying this list.
        /// </summary>
        List<Tile> staticContainedTiles = new List<Tile>();
        /// <summary>
        /// Spring joints made for pulled tiles; HandleOff and OnStop destroy the game object of
        /// each one.
        /// </summary>
        List<SpringJoint2D> joints = new List<SpringJoint2D>();

        /// <summary>
        /// Coroutines returned by Wait; cancelling them stops joints from being added after the
        /// field turns off.
        /// </summary>
        List<Coroutine> magneticCoroutines = new List<Coroutine>();

        #endregion

        #region Public Methods        
        
        #endregion

        #region Private Methods
        protected override void OnCreate()
        {
            // The trigger collider defines the capture area and stays disabled until a HandleOn
            // event.
            magneticEffectCollider = Slot.Agent.AddComponent<CircleCollider2D>();
            magneticEffectCollider.IsTrigger = true;
            magneticEffectCollider.Enabled = false;
        }

        public override void OnStart()
        {
            // Settings are read once at start, so later changes to the story mode data are not
            // picked up.
            On = StoryMode.GameAction.MagneticField.IsActive;
            Frequency = StoryMode.GameAction.MagneticField.Frequency;
            Amplitude = StoryMode.GameAction.MagneticField.Amplitude;
            MinWave = StoryMode.GameAction.MagneticField.MinWave;
            MaxWave = StoryMode.GameAction.MagneticField.MaxWave;
            ContinuousForce = StoryMode.GameAction.MagneticField.ContinuousForce;
            FreezeDelay = StoryMode.GameAction.MagneticField.FreezeDelay;
        }

        public override void OnStop()
        {
            // Same teardown as HandleOff, except the collider and containedTiles are left as they
            // are.
            if (magneticCoroutines.Count > 0)
            {
                magneticCoroutines.ForEach(c => c.Cancel());
                magneticCoroutines.Clear();
            }
            joints.ForEach(j => j.GameObject.Destroy());
            SwitchStaticContainedTiles(false);
        }

        public void Switch()
        {
            // Does nothing without an animator or while an animation is still playing, so repeated
            // calls during a switch are ignored; an enabled collider plays MagneticSwitchOff, a
            // disabled one MagneticSwitchOn.
            if (MagneticFieldAnimator != null)
            {
                if (!MagneticFieldAnimator.IsPlaying)
                {
                    if (magneticEffectCollider.Enabled)
                        MagneticFieldAnimator.Play("MagneticSwitchOff");
                    else
                        MagneticFieldAnimator.Play("MagneticSwitchOn");
                }
            }
        }
        
        public void HandleDestroy()
        {
            Destroy(Slot.Agent.GameObject);
        }

        void SwitchStaticContainedTiles(bool enabled)
        {
            // true makes each static tile ignore hits while the field holds it; false restores
            // them.
            staticContainedTiles.ForEach(t => t.HP.IgnoreHits = enabled);
        }

        void MagneticSwitch_EventHandlers(object sender, AnimatorEventArgs e)
        {
            if (e.Name == "HandleOn")
            {
                HandleSwitch();
            }
            else if (e.Name == "HandleOff")
            {
                HandleOff();
            }
            else if (e.Name == "TileMagneticEffect")
            {
                CollectAffectedTiles();
            }
            else if (e.Name == "TilePullEffect")
            {
                PullTilesTowardsCenter();
            }
        }
        
        void HandleSwitch()
        {
            magneticEffectCollider.Enabled = true;
            SwitchStaticContainedTiles(true);
        }

        public void HandleOff()
        {
            magneticEffectCollider.Enabled = false;
            SwitchStaticContainedTiles(false);
            // Clearing containedTiles lets the same tiles be collected again the next time the
            // field turns on.
            containedTiles.Clear();
            if (magneticCoroutines.Count > 0)
            {
                magneticCoroutines.ForEach(c => c.Cancel());
                magneticCoroutines.Clear();
            }
            joints.ForEach(j => j.GameObject.Destroy());
        }

        void PullTilesTowardsCenter()
        {
            // Centres a rotational wave on this object's X and Y, using the configured frequency
            // and wave range with a fixed pull of 200, efficiency 1 and radius 1.5.
            tileMovementEffect.ApplyEffect(
                new RotationalWaveEffector
                {
                    ForceCenter = new Vector2(this.transform.position.X, this.transform.position.Y),
                    Frequency = Frequency,
                    MaxWave = MaxWave,
                    MinWave = MinWave,
                    PullingForce = 200,
                    Efficiency = 1,
                    EffectRadius = 1.5f,
                },
                5
            );
        }

        void CollectAffectedTiles()
        {
            // Collects colliders overlapping the trigger on the global tile movement mask; the
            // filter skips colliders whose tile is already contained, and the null check drops
            // colliders with no Tile.
            var affectedTiles = magneticEffectCollider.OverlapCircle(Manhattan.MainData.m_GameSettings.m_GlobalTileMovementEffectAffectestMask, true);
            affectedTiles.Where(c => !containedTiles.Contains(c.Slot.Agent.GetComponent<Tile>())).ForEach(t =>
            {
                Tile tile = t.Slot.Agent.GetComponent<Tile>();
                if(tile != null)
                {
                    containedTiles.Add(tile);

                    Game.Scripts.TileEffects.PressureDefence defence = tile.GetComponent<Game.Scripts.TileEffects.PressureDefence>();
                    if(defence != null && defence.Enabled)
                    {
                        // A crate with a pressure defence is contained but neither static nor
                        // pulled; a crate without one likewise gets only the MagneticField link
                        // below.
                        if(!tile.IsCrate)
                        {
                            staticContainedTiles.Add(tile);
                            // Adds the tile's piston extra delay force to the defence each time
                            // the tile is newly collected.
                            defence.AdditionalDelayForce += tile.HP.PistonExtraDelayForce;
                        }
                    }
                    else if(!tile.IsCrate)
                    {
                        // The coroutine is stored so HandleOff or OnStop can cancel it before it
                        // runs.
                        magneticCoroutines.Add(Wait(ContinuousForce, () =>
                        {
                            // The joint links the tile's body to this object's RigidBody2D using
                            // the exposed joint settings.
                            var joint = tile.Slot.Agent.AddComponent<SpringJoint2D>();
                            joint.CollideConnected = JointEnableCollision;
                            joint.ConnectedRigidbody = Slot.Agent.GetComponent<RigidBody2D>();
                            joint.Distance = JointDistance;
                            joint.DampingRatio = JointDampingRatio;
                            joint.Frequency = JointFrequency;
                            joint.Enabled = true;
                            joints.Add(joint);
                            // A copy of the tile is made with physics simulation off on its body;
                            // the original is the one that gets pulled.
                            var newTile = Instantiate(tile);
                            newTile.Slot.Agent.GetComponent<RigidBody2D>().Simulated = false;
                            // The original tile gets a FinalForce with an absolute timer of 0.5.
                            var ff = tile.Slot.Agent.AddComponent<FinalForce>();
                            ff.AbsoluteTimer = 0.5f;

                            // Tweens the tile's body to this object's body position with duration
                            // 1 and ease out, then schedules the freeze check.
                            Tweening.TweenPosition(t.Slot.Agent.GetComponent<RigidBody2D>(), new Vector3(Slot.Agent.GetComponent<RigidBody2D>().Position), 1, TimeFunction.EaseOut, 1, null, true);
                            HandleDelayedTileFreeze(tile);
                        }));
                    }
                }
            });
            // Only non-static tiles are linked back to this field through Tile.MagneticField.
            containedTiles.ForEach(t => 
            {
                if(!staticContainedTiles.Contains(t))
                    t.MagneticField = this;
            });
            // The particle animation plays only when the particle setting is above 0.
            if (SettingsSelector.Selected.ParticlesLevel > 0)
            {
                MagneticFieldAnimator.Play("MagneticParticlePull");
            }
        }

        /// <summary>
        /// async void, so the caller does not wait for the freeze; it exits early if the component
        /// or the tile's body is gone.
        /// </summary>
        async void HandleDelayedTileFreeze(Tile tile)
        {
            if (this == null)
                return;

            RigidBody2D objRB = tile.Slot.Agent.GetComponent<RigidBody2D>();
            if(objRB == null)
                return;
            
            if (tile != null)
            {
                // After FreezeDelay seconds, e.g. 1.5 s, the tile is frozen only if the board
                // effect is not currently moving it and it is not marked for destruction.
                await Task.Delay(TimeSpan.FromSeconds(FreezeDelay));
                if (tile == null)
                    return;
                if (!Slot.Agent.Game.GameLogic.BoardEffect.AffectedTiles.Contains(tile))
                    if (tile != null && !tile.IsMarkedForDestruction)
                    {
                        // Only joints connected to this field's body are disabled, leaving joints
                        // to other fields alone.
                        foreach (SpringJoint2D j in tile.Slot.Agent.GetComponents<SpringJoint2D>())
                        {
                            if (j.ConnectedRigidbody == Slot.Agent.GetComponent<RigidBody2D>())
                                j.Enabled = false;
                        }
                        foreach (FinalForce f in tile.Slot.Agent.GetComponents<FinalForce>())
                        {
                            // Simulation is switched off inside the FinalForce loop, so a tile
                            // without a FinalForce keeps simulating.
                            objRB.Simulated = false;
                            f.Enabled = false;
                        }
                    }
            }
        }
        #endregion
    }
}
