/*
 * Pushes board tiles outward after explosions and drives wave motions across groups of tiles.
 * Explosions are ForceEffector objects held in a list; each one maps its affected tiles to a delay
 * in seconds. Every OnUpdate applies an impulse, scaled by EffectCurve and distance, to each tile
 * whose delay has run out, and then counts all delays down by the frame time. Effectors come from
 * the public AddExplosionEffector overloads or from the free-blast logic's
 * ClusterCollectedByExplosion event. They all pass through one private overload that sets the
 * multiplier and rejects them while the component is inactive. Wave motions are BoardWaveEffector
 * objects, either permanent ones or the magnetic pair, whose tiles and per-tile delays are managed
 * here.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using System.Collections.Generic;
using Game.Scripts;
using System.Linq;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Game.Scripts.TapLogic;
using Cluster = Game.Scripts.TapLogic.Cluster;
using Game.Scripts.BoardElements;
using GameObject = Ixtarex.Engine.GameObject;

namespace Game.BoardEffects
{
    public class TileMovementEffect : Component, IFastAccess
    {
        #region Inspector assigned members
        Level level;

        /// <summary>
        /// Source of the cluster-explosion event subscribed in OnStart, and the fallback origin of
        /// a magnetic wave.
        /// </summary>
        FreeBlastTapLogic freeBlastTapLogic;

        TapHint tapHint;

        /// <summary>
        /// Multiply the explosion force in case of bombs.
        /// </summary>
        [Description("Multiply the explosion force in case of bombs.")]
        public float BombForceMultiplier { private get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Multiply the explosion force of tiles, which are collected by a rocket.
        /// </summary>
        [Description("Multiply the explosion force of tiles, which are collected by a rocket.")]
        public float RocketClusterForceMultiplier { private get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Delay the effect based on the distance from the explosion. The distance is measured in tiles.
        /// </summary>
        [Description("Delay the effect based on the distance from the explosion. The distance is measured in tiles.")]
        public float DistanceDelay { private get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// The exlposion will have no effect after this distance. At zero, the effect will be the same at any distance. The distance is measured in tiles.
        /// </summary>
        [Description("The exlposion will have no effect after this distance. At zero, the effect will be the same at any distance. The distance is measured in tiles.")]
        public float FalloffDistance { private get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Sampled in GetTileEffectorForce; its MaxTime sets the effect length read in OnStart.
        /// </summary>
        public Curve EffectCurve { private get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public List<BoardWaveEffector> PermanentWaves { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        /// <summary>
        /// Holds the two waves created by AddMagneticWave; StopMotion sets it to null when either
        /// of them is stopped.
        /// </summary>
        public List<BoardWaveEffector> MagneticWave { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        #endregion Inspector assigned members

        #region Run-time members
        /// <summary>
        /// Active explosion effectors; OnUpdate rebuilds this list each frame and keeps only the
        /// effectors that still have a moving tile.
        /// </summary>
        private List<ForceEffector> effectors = new List<ForceEffector>();
        /// <summary>
        /// Non-permanent waves. StopAllMotions always stops these, and AddMagneticWave reconfigures
        /// them and appends new ones.
        /// </summary>
        List<BoardWaveEffector> waveEffectors = new List<BoardWaveEffector>();
        /// <summary>Time, interpolation, delay in seconds.</summary>
        private float effectLength;
        /// <summary>Maximum displacement of tiles in cell distance.</summary>
        private float maximumForce;
        private BoardEffectManager boardEffectManager;
        #endregion Run-time members

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {
            // Runs the start setup while the component is being created, so the event subscription
            // and curve values exist from creation on.
            OnStart();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStart()
        {
            // The BoardEffectManager in a parent supplies BoardCellSize, used to convert distances
            // into cells when forces are computed.
            boardEffectManager = transform.GetComponentInParent<BoardEffectManager>();
            freeBlastTapLogic.ClusterCollectedByExplosion += ExplodeTileCollection;

            // Explosion effectors are given twice this length, and Tile_OnBeingCollected adds half
            // of that, which is this value again, to delays.
            effectLength = EffectCurve.MaxTime;
            maximumForce = EffectCurve.MaxValue;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StopMotion(BoardWaveEffector waveEffector, Time resetTime)
        {
            if (waveEffector != null)
            {
                // Stopping a wave clears its permanent flag and zeroes its amplitude; the wave
                // object itself stays in whichever list holds it.
                waveEffector.Permanent = false;
                waveEffector.Amplitude = 0;

                // If the stopped wave is either member of the magnetic pair, the whole pair is
                // forgotten, so the next AddMagneticWave builds a new one.
                if (MagneticWave != null && waveEffector == MagneticWave[0])
                {
                    MagneticWave = null;
                }
                if (MagneticWave != null && waveEffector == MagneticWave[1])
                {
                    MagneticWave = null;
                }

                // A null resetTime skips the per-tile time reset and only stops the motion.
                if (resetTime != null)
                {
                    ResetWaveTime(waveEffector, resetTime);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StopAllMotions(Time resetTime, bool includePermanent = false)
        {
            if (includePermanent)
            {
                // Permanent waves are stopped only on request; waveEffectors are always stopped.
                PermanentWaves?.ForEach(waveEffector => StopMotion(waveEffector, resetTime));
            }
            waveEffectors.ForEach(waveEffector => StopMotion(waveEffector, resetTime));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResetWaveTime(BoardWaveEffector waveEffector, Time resetTime)
        {
            // Only attachments that are live Tiles get their time reset; other attachments and
            // destroyed tiles are skipped.
            waveEffector.Attachments
                .Where(item => !item.Destroyed && item is Tile)
                .Cast<Tile>()
                .ToList()
                .ForEach(
                    tile =>
                    {
                        waveEffector.ResetTime(tile, resetTime);
                    });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddTilesToWave(BoardWaveEffector wave, List<Tile> tilesToAdd, bool calculateDistanceDelay)
        {
            if (tilesToAdd != null)
            {
                tilesToAdd.ForEach(tile =>
                {
                    wave.Attach(tile);
                    if (calculateDistanceDelay)
                    {
                        // The delay uses the raw world distance from the wave origin, not cells.
                        // Example: a distance of 2 with DistanceDelay 0.05 delays that tile by 0.1
                        // s.
                        float distance = (wave.OriginWorldPosition - tile.transform.WorldPosition).Length;
                        wave.AddDelayInSeconds(tile, distance * DistanceDelay);
                    }
                });
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddTileToWave(BoardWaveEffector wave, Tile tileToAdd, bool calculateDistanceDelay)
        {
            if (tileToAdd != null)
            {
                // Wraps the tile in a one-element list so that the same attach and delay logic is
                // used; a null tile adds nothing.
                AddTilesToWave(wave, new List<Tile>() { tileToAdd }, calculateDistanceDelay);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveTilesFromWave(BoardWaveEffector wave, List<Tile> tilesToRemove)
        {
            if (tilesToRemove != null)
            {
                foreach (Tile tile in tilesToRemove)
                {
                    wave.Detach(tile);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddPermanentWave(Vector3 originPosition, List<Tile> tiles, float frequency, float amplutide, float distanceDelay)
        {
            // The list is created on first use; each call adds one more permanent wave, whose
            // tiles always get distance-based delays.
            if (PermanentWaves == null)
            {
                PermanentWaves = new List<BoardWaveEffector>();
            }

            BoardWaveEffector permanentWave = new BoardWaveEffector(this, originPosition, frequency, amplutide, distanceDelay);
            PermanentWaves.Add(permanentWave);

            permanentWave.Permanent = true;

            AddTilesToWave(permanentWave, tiles, true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddMagneticWave(Vector3 originPosition, List<Tile> tiles, float frequency, float amplutide, float distanceDelay)
        {
            // An absent origin falls back to the world position of the free-blast tap logic.
            if (originPosition == null)
            {
                originPosition = freeBlastTapLogic.transform.WorldPosition;
            }

            // Stops the non-permanent waves only. Because StopMotion clears MagneticWave when it
            // meets one of the pair, a call after an earlier one finds MagneticWave null below and
            // adds a fresh pair. The earlier waves stay in waveEffectors, reconfigured here with
            // zero amplitude.
            StopAllMotions(new Time());

            float delay = 0;

            // Applied to the waves already in waveEffectors, before a new pair is added, reusing
            // each one at the new origin with the new tile list.
            Action ConfigWave = () =>
            {
                waveEffectors.ForEach(wave =>
                {
                    // Each existing wave is stopped, its time reset, its attachments dropped, and
                    // then it is moved to the new origin and given the new tiles with distance
                    // delays.
                    StopMotion(wave, new Time());
                    ResetWaveTime(wave, new Time());
                    wave.DistanceDelay = distanceDelay;
                    wave.Detach();
                    wave.RepositionOrigin(originPosition);
                    AddTilesToWave(wave, tiles, true);
                });
            };

            ConfigWave();

            if (MagneticWave == null)
            {
                MagneticWave = new List<BoardWaveEffector>();
                BoardWaveEffector wave = new BoardWaveEffector(this, originPosition);
                // The first wave of the pair is created with zero amplitude; only the second one,
                // created with the delay below, moves the tiles.
                wave.CreateWaveOfTiles(tiles, frequency, 0, distanceDelay);
                waveEffectors.Add(wave);
                MagneticWave.Add(wave);

                wave = new BoardWaveEffector(this, originPosition);
                wave.CreateWaveOfTiles(tiles, frequency, amplutide, distanceDelay, delay);
                waveEffectors.Add(wave);
                MagneticWave.Add(wave);
            }
        }

        /// <summary>
        /// Adds an explosion effector if the number of collected tiles is high enough.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddExplosionEffector(Cluster collectedCluster, bool activateOnTileCollection)
        {
            // Without a first tile there is no explosion center, so nothing is added.
            if (collectedCluster.FirstTile != null)
            {
                ForceEffector effector = new ForceEffector(collectedCluster.FirstTile);
                effector.EffectLengthInSec = effectLength * 2;
                foreach (var pair in CalculateDelaysAndFilterDuplicatedTiles(collectedCluster.TilesInCluster.ToList()))
                {
                    // Indexer assignment overwrites entries, so a tile the constructor already
                    // placed, such as FirstTile, causes no duplicate-key error, which Add would
                    // raise.
                    effector.AffectedTilesAndDelays[pair.Key] = pair.Value;
                }
                // Column-clear blasts use the rocket multiplier and all others use 1; a bomb first
                // tile then replaces either with BombForceMultiplier in the private overload.
                effector.ForceMultiplier = collectedCluster.ProviderType == ClusterProviderType.ColumnClearScreenBlast ? RocketClusterForceMultiplier : 1;
                effector.ActivateOnTileCollection = activateOnTileCollection;

                AddExplosionEffector(effector, collectedCluster.FirstTile.IsBombOrUltraBomb() ? BombForceMultiplier : (float?)null);
            }
        }

        /// <summary>
        /// Adds an explosion effector.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddExplosionEffector(Vector3 worldPosition, Time delay, float? forceMultiplier)
        {
            // The effector targets only the level tile nearest to the given position; if the level
            // has no tiles, the effector has no tiles at all and is dropped on the next update.
            ForceEffector effector = new ForceEffector(worldPosition, delay)
            {
                EffectLengthInSec = effectLength * 2
            };
            AddExplosionEffector(effector, forceMultiplier);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddExplosionEffector(ForceEffector effector, float? forceMultiplier)
        {
            // A null multiplier keeps whatever the effector already carries; a fresh effector from
            // the position constructor then keeps the field's default of zero.
            if (forceMultiplier != null)
            {
                effector.ForceMultiplier = forceMultiplier.Value;
            }

            // While the component is inactive the effector is discarded with a warning rather than
            // queued.
            if (!Active)
            {
                Ixtarex.Logs.Log.LogWarning("TileMovementEffect is not active - AddExplosionEffector skipped");
                return;
            }

            effectors.Add(effector);
        }

        // Motion calculation
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnUpdate()
        {
            foreach (ForceEffector effector in effectors)
            {
                // Tiles whose delay is zero or below get an impulse on every frame, not only once,
                // until the effector is dropped.
                List<Tile> tilesWithoutDelay = effector.AffectedTilesAndDelays.Where(pair => pair.Value <= 0).Select(pair => pair.Key).Where(tile => !tile.Destroyed).ToList();
                foreach (Tile tile in tilesWithoutDelay)
                {
                    // Note that if the collected cluster got destroyed for whatever reason
                    // (e.g. its elemental powerup exloded), then the effector's position (and in turn, force)
                    // will not be updated further, however, the cluster will continue to propagate with the last applied
                    // force it had before destruction.
                    if (!tile.Destroyed)
                    {
                        float force = GetTileEffectorForce(tile, effector);
                        // The push points from the effector center to the tile, so tiles move away
                        // from the explosion.
                        tile.ApplyImpulse(force, Vector3.Normalize(tile.transform.WorldPosition - effector.EffectorWorldPosition));
                    }
                }

                // Removing delays from affected tiles and delays
                var removalHelper = new List<(Tile tile, float delayInSec)>();
                // The amounts are collected first and applied after the loop, so the dictionary is
                // not written while it is being enumerated. Every delay drops by the frame time,
                // including those already at or below zero.
                foreach (var pair in effector.AffectedTilesAndDelays)
                {
                    float removedValue = Time.DeltaTime.ToSeconds();
                    removalHelper.Add((pair.Key, removedValue));
                }
                removalHelper.ForEach(pair =>
                {
                    var (tile, removedValue) = pair;
                    effector.AffectedTilesAndDelays[tile] -= removedValue;
                });
            }



            // An effector survives only while one of its tiles is alive and has a rigid body with
            // non-zero velocity. One whose tiles are all at rest after this frame's impulses is
            // dropped even if some delays have not yet run out.
            effectors = effectors.Where(effector =>
                effector.AffectedTilesAndDelays.Keys
                    .Any(tile => !tile.Destroyed && tile.RigidBody?.LinearVelocity.IsZero == false)
                ).ToList();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private float GetDistanceOf(Tile tile, ForceEffector effector)
        {
            return (tile.transform.WorldPosition - effector.EffectorWorldPosition).Length;
        }

        /// <summary>
        /// Gives the force with which the parameter Tile should be pushed. Takes into consideration:
        /// - distance from explosionWorldPosition
        /// - DistanceForceFalloff --> no pushback after FalloffDistance is reached
        /// - Distance is expressed in cell widths
        /// - isBomb
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private float GetTileEffectorForce(Tile tile, ForceEffector effector)
        {
            float distanceToExplosion = GetDistanceOf(tile, effector);
            // Example: a tile 3 world units away with BoardCellSize 1.5 is 2 cells away. With
            // FalloffDistance 4 it is not cut off, and with DistanceDelay 0.1 the curve is sampled
            // at 0.2.
            float distanceInCells = distanceToExplosion / boardEffectManager.BoardCellSize;

            // A FalloffDistance of zero or below disables the cutoff.
            if (FalloffDistance > 0 && distanceInCells > FalloffDistance)
            {
                return 0;
            }

            // The curve is sampled at the cell distance scaled by DistanceDelay, and the sample is
            // then scaled by the effector's multiplier.
            float force = EffectCurve.Calculate(distanceInCells * DistanceDelay);

            return force * effector.ForceMultiplier;
        }

        /// <summary>
        /// Gives every tile of the input list a delay of zero, each tile only once.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Dictionary<Tile, float> CalculateDelaysAndFilterDuplicatedTiles(IList<Tile> tiles)
        {
            // Both branches store zero, so the result is each distinct tile once, with a zero
            // delay.
            Dictionary<Tile, float> ret = new Dictionary<Tile, float>();
            List<Tile> alreadyAdded = new List<Tile>() { };
            tiles.ToList().ForEach(tile =>
            {
                if (!alreadyAdded.Exists(cmp => cmp.Equals(tile)))
                {
                    ret[tile] = 0;
                }
                else
                {
                    ret[tile] = 0;
                }
                alreadyAdded.Add(tile);
            });


            return ret;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ExplodeTileCollection(Cluster clustData)
        {
            // Runs for every cluster the free-blast logic reports as collected by an explosion; it
            // uses a fixed multiplier of 1.2 and passes null, so there is no bomb override.
            if (clustData.FirstTile != null)
            {
                ForceEffector effector = new ForceEffector(clustData.FirstTile);
                effector.EffectLengthInSec = effectLength * 2;
                foreach (var pair in CalculateDelaysAndFilterDuplicatedTiles(clustData.TilesInCluster.ToList()))
                {
                    effector.AffectedTilesAndDelays[pair.Key] = pair.Value;
                }
                effector.ForceMultiplier = 1.2f;
                AddExplosionEffector(effector, null);
            }
        }

        /// <summary>
        /// Defines the forces for an explosion for a specific cluster.
        /// </summary>
        private class ForceEffector
        {
            /// <summary>
            /// The tile clicked (world position used) when this explosion has been triggered.
            /// Also used when the origin of the explosion is a tile.
            /// </summary>
            private Tile tile;
            /// <summary>
            /// The length of the effect in seconds.
            /// </summary>
            private float effectLengthInSec;
            /// <summary>
            /// For each tile the explosion should affect, and the delay in seconds associated with the tile.
            /// </summary>
            private Dictionary<Tile, float> affectedTilesAndDelays = new Dictionary<Tile, float>();
            /// <summary>
            /// The multiplier applied to the entire curve during the effect.
            /// </summary>
            private float forceMultiplier;
            /// <summary>
            /// Sometimes the effector is not at the same position as the tile, it's used for magnetornado.
            /// </summary>
            private bool activateOnTileCollection = true;
            /// <summary>
            /// Makes the collection delay shift happen at most once per effector.
            /// </summary>
            private bool tileCollected = false;

            /// <summary>
            /// Fixed at construction: either the tile's world position at that moment or the given
            /// point. It does not follow the tile afterwards.
            /// </summary>
            public Vector3 EffectorWorldPosition { [MethodImpl(MethodImplOptions.NoInlining)] private set; get; }
            public float EffectLengthInSec { [MethodImpl(MethodImplOptions.NoInlining)] set => effectLengthInSec = value; }
            public Dictionary<Tile, float> AffectedTilesAndDelays { get => affectedTilesAndDelays; [MethodImpl(MethodImplOptions.NoInlining)] private set => affectedTilesAndDelays = value; }
            public float ForceMultiplier { get => forceMultiplier; [MethodImpl(MethodImplOptions.NoInlining)] set => forceMultiplier = value; }

            /// <summary>
            /// The tile also becomes an affected tile with zero delay, and its collection event is
            /// watched.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public ForceEffector(Tile tile)
            {
                Tile = tile;
                this.tile.OnBeingCollected += Tile_OnBeingCollected;
                EffectorWorldPosition = this.tile.transform.WorldPosition;
                AffectedTilesAndDelays.Add(tile, 0);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public ForceEffector(Tile tile, Time delay)
            {
                Tile = tile;
                this.tile.OnBeingCollected += Tile_OnBeingCollected;
                EffectorWorldPosition = this.tile.transform.WorldPosition;
                AffectedTilesAndDelays.Add(tile, delay.ToSeconds());
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public ForceEffector(Vector3 worldPosition, Time delay)
            {
                EffectorWorldPosition = worldPosition;
                // Picks the tile with the smallest squared distance from the point. This
                // constructor sets no tile and subscribes to no collection event.
                Tile nearestTile = Components.Find.First<Level>().AllTiles.OrderBy(tile => (tile.Position - EffectorWorldPosition).LengthSq).FirstOrDefault();

                if (nearestTile != null)
                {
                    AffectedTilesAndDelays.Add(nearestTile, delay.ToSeconds());
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void Tile_OnBeingCollected(Tile obj)
            {
                // Only when the effector is set not to activate on collection: the first
                // collection pushes every delay back by half the effect length.
                if (!activateOnTileCollection && !tileCollected)
                {
                    foreach (Tile affectedTile in affectedTilesAndDelays.Keys.ToList())
                    {
                        affectedTilesAndDelays[affectedTile] += effectLengthInSec / 2;
                    }
                    tileCollected = true;
                }
            }

            public bool ActivateOnTileCollection { [MethodImpl(MethodImplOptions.NoInlining)] set => activateOnTileCollection = value; }
            private Tile Tile { [MethodImpl(MethodImplOptions.NoInlining)] set => tile = value; }
        }

    }
}
