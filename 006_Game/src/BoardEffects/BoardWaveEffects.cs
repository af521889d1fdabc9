using Game.Scripts;
using Ixtarex;
using Ixtarex.Engine;
using System.Collections.Generic;
using System.Linq;

namespace Game.BoardEffects
{
    public class BoardWaveEffect
    {
        /// <summary>
        /// The world position the wave spreads from.
        /// </summary>
        public Vector3 Origin { get; set; }
        public BoardWaveEffector.MovementTypes MovementType { get; set; }
        public bool StayAtMax { get; set; }
        public float Frequency { get; set; }
        public float Amplutide { get; set; }
        public float DistanceDelay { get; set; }
        public float RampUpTime { get; set; }
        public float RampDownTime { get; set; }
        public float FalloffDistance { get; set; }
        public Time TimedTapDelay { set { } }
        public Time ExplosionWaveLength { set { } }
    }

    /// <summary>
    /// Keeps the tiles hit by one wave and a start time for each tile. The first tile added is the
    /// origin that distance delays are measured from.
    /// </summary>
    public class BoardWaveEffector
    {
        public List<Tile> AffectedTiles { get; private set; }
        public float Amplitude { get; set; }
        private float frequency;
        private float phaseOffset;
        private float rampUpTime;
        private float rampDownTime;
        private bool stayAtMax;
        private float distanceDelay;
        private float falloffDistance;
        private MovementTypes movementType;
        private float movementCorrectionOffset;
        private float movementCorrectionPhaseOffset;
        private float maxDistanceDelay;
        private bool shouldStop;

        // Dictionary to save the time for each tile.
        private Dictionary<Tile, float> tilesWithTimeOffset;


        public enum MovementTypes
        {
            Normal, UpOnly, DownOnly
        }

        private Dictionary<Tile, float> currentValues;

        public BoardWaveEffector(
            Vector3 originPosition,
            List<Tile> tiles,
            float frequency,
            float amplitude,
            Time startAt,
            bool stayAtMax = false,
            MovementTypes movementType = MovementTypes.Normal,
            float distanceDelay = 0,
            float phaseOffset = 0,
            float rampUpTime = 0,
            float rampDownTime = 0,
            float falloffDistance = -1)
        {
            OriginWorldPosition = originPosition;
            this.Amplitude = amplitude;
            this.frequency = frequency;
            this.phaseOffset = phaseOffset;
            this.rampUpTime = rampUpTime;
            this.rampDownTime = rampDownTime;
            this.stayAtMax = stayAtMax;
            this.distanceDelay = distanceDelay;
            this.falloffDistance = falloffDistance;
            this.movementType = movementType;

            AffectedTiles = new List<Tile>();
            tilesWithTimeOffset = new Dictionary<Tile, float>();
            currentValues = new Dictionary<Tile, float>();

            movementCorrectionOffset = 1;
            maxDistanceDelay = 0;
            movementCorrectionPhaseOffset = 0;

            foreach (var i in tiles)
            {
                // The first tile gets offset 0 and becomes the origin.
                AddTile(i, startAt, true);

                //Based on the movement types, apply various corrections
                switch (movementType)
                {
                    case MovementTypes.UpOnly:
                        // Example with amplitude 0.5: UpOnly gives 0.5, DownOnly gives -0.5 with
                        // phase offset 1, and Normal gives 1.0.
                        movementCorrectionOffset = Amplitude;
                        break;
                    case MovementTypes.DownOnly:
                        movementCorrectionOffset = -Amplitude;
                        movementCorrectionPhaseOffset = 1;
                        break;
                    default:
                        movementCorrectionOffset = Amplitude * 2;
                        movementCorrectionPhaseOffset = 0;
                        break;
                }
            }

        }

        /// <summary>
        /// A wave for its owner at the origin, holding no tiles yet.
        /// </summary>
        public BoardWaveEffector(Component owner, Vector3 originPosition, float frequency = 0, float amplitude = 0, float distanceDelay = 0)
            : this(originPosition, new List<Tile>(), frequency, amplitude, Time.Zero, distanceDelay: distanceDelay)
        {
        }

        public Vector3 OriginWorldPosition { get; private set; }

        /// <summary>
        /// How strongly the wave moves its tiles, from 0 (still) to 1.
        /// </summary>
        public float Intensity { get; set; }

        /// <summary>
        /// A permanent wave keeps moving its tiles until it is stopped.
        /// </summary>
        public bool Permanent { get; set; }

        public float DistanceDelay { set { distanceDelay = value; } }

        public List<Tile> Attachments => AffectedTiles;

        public bool IsEffected(Tile tile) => tilesWithTimeOffset.ContainsKey(tile);

        /// <summary>
        /// True while the wave moves any tile.
        /// </summary>
        public bool HasRegisteredWaveEvent() => AffectedTiles.Count > 0;

        public void RepositionOrigin(Vector3 originPosition)
        {
            OriginWorldPosition = originPosition;
        }

        /// <summary>
        /// Sets the wave up and adds the tiles, starting after the delay (seconds) plus each tile's distance delay.
        /// </summary>
        public void CreateWaveOfTiles(List<Tile> tiles, float frequency, float amplitude, float distanceDelay, float delay = 0)
        {
            this.frequency = frequency;
            Amplitude = amplitude;
            this.distanceDelay = distanceDelay;
            tiles.ForEach(tile => AddTile(tile, delay, true));
        }

        /// <summary>
        /// Adds the darkenable tiles the wave does not move yet, from the start time on.
        /// </summary>
        public void AddWaveEffectsOn(IEnumerable<IDarkenable> darkenables, Time startAt = default(Time))
        {
            foreach (var tile in darkenables.OfType<Tile>().Where(tile => !IsEffected(tile)).ToList())
                AddTile(tile, startAt, true);
        }

        /// <summary>
        /// Adds the tile, with no delay, unless the wave moves it already.
        /// </summary>
        public void Attach(Tile tile)
        {
            if (!IsEffected(tile))
                AddTile(tile, Time.Zero, false);
        }

        public void AddDelayInSeconds(Tile tile, float delay)
        {
            tilesWithTimeOffset[tile] += delay;
        }

        public void ResetTime(Tile tile, Time resetTime)
        {
            tilesWithTimeOffset[tile] = resetTime;
        }

        public void RemoveWaveEffectsFromTile(Tile tile)
        {
            AffectedTiles.Remove(tile);
            tilesWithTimeOffset.Remove(tile);
            currentValues.Remove(tile);
        }

        public void Detach(Tile tile)
        {
            RemoveWaveEffectsFromTile(tile);
        }

        /// <summary>
        /// Lets go of every tile.
        /// </summary>
        public void Detach()
        {
            AffectedTiles.ToList().ForEach(RemoveWaveEffectsFromTile);
        }

        /// <summary>
        /// Keeps only the newest tiles, at most the limit.
        /// </summary>
        public void RemoveUnnecessaryReferences(int limit)
        {
            AffectedTiles.Take(AffectedTiles.Count - limit).ToList().ForEach(RemoveWaveEffectsFromTile);
        }

        public void AddTile(Tile tile, Time currentTime, bool calculateDistanceDelay)
        {
            // The delay is the squared distance times distanceDelay. A tile 3,4 away from the
            // origin gives 25, and with distanceDelay 0.02 it starts 0.5 later. The origin tile
            // and calls without the flag get 0.
            var offset = calculateDistanceDelay && AffectedTiles.Count > 0 ?
                (tile.Position - AffectedTiles[0].Position).LengthSq * distanceDelay :
                0;
            // Dictionary.Add throws if the same tile is added twice.
            tilesWithTimeOffset.Add(tile, currentTime + offset);
            AffectedTiles.Add(tile);
        }

        public void Reset(Time resetTime)
        {
            // The list is swapped out first because AddTile appends to AffectedTiles and reads its
            // first entry. Tile order is kept, so the origin stays the same and only the start
            // times move to resetTime.
            List<Tile> oldAffectedTiles = AffectedTiles;
            AffectedTiles = new List<Tile>();

            tilesWithTimeOffset.Clear();
            currentValues.Clear();

            foreach (Tile tile in oldAffectedTiles)
            {
                AddTile(tile, resetTime, true);
            }
        }
    }
}
