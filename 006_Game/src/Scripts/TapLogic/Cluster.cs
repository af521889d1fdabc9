using Game.Scripts.Powerups;
using Ixtarex.Engine;
using Ixtarex.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Game.Scripts.TapLogic
{
    /// <summary>
    /// A group of <see cref="IClusterElement"/>s.
    /// </summary>
    public class Cluster : IEnumerable<IClusterElement>
    {
        /// <summary>
        /// Stays null until the first element is added. Until then Count reports 0 and the tile
        /// projections return null instead of an empty sequence.
        /// </summary>
        private HashSet<IClusterElement> clusterElements;
        private IClusterElement firstTileElement;
        private HashSet<ObjectType> clusterTileTypesListStorage;
        private PowerupState state;
        private readonly Dictionary<Tile, bool> hasBallCache = new Dictionary<Tile, bool>();

        /// <summary>
        /// The <see cref="IClusterProvider"/> type that generated the cluster.
        /// </summary>
        public ClusterProviderType ProviderType
        {
            get;
        }

        /// <summary>
        /// The <see cref="Tile"/>s of the provided <see cref="clusterElements"/>.
        /// </summary>
        public IEnumerable<Tile> TilesInCluster
        {
            // Lazy projection over the live set, so elements added or removed later show up when
            // it is enumerated.
            get => clusterElements?.Select(elem => elem.Tile);
        }

        /// <summary>
        /// Gets the number of cluster elements in this cluster.
        /// </summary>
        public int Count
        {
            get => clusterElements?.Count ?? 0;
        }

        /// <summary>
        /// The element at the position in the order the elements were added (the level-end
        /// bombing's elements are all <see cref="ClusterElement"/>s).
        /// </summary>
        public ClusterElement this[int index] => clusterElements.ElementAt(index) as ClusterElement;

        /// <summary>
        /// The object that shows the cluster and a second item it carries (the level end plays the
        /// return animation of clusters that have one).
        /// </summary>
        public (GameObject, object) Data { get; set; }

        /// <summary>
        /// Whether the level has collected the cluster.
        /// </summary>
        public bool Collected { get; set; }

        /// <summary>
        /// The providers of the cluster's tiles.
        /// </summary>
        public List<ClusterProvider> ClusterProviders { get; } = new List<ClusterProvider>();

        /// <summary>
        /// The provider the whole cluster is collected through; it may be another cluster's. Null
        /// when the cluster has none.
        /// </summary>
        public ClusterProvider RootClusterProvider { get; set; }

        /// <summary>
        /// Whether the tile is the one the cluster's root provider stands for.
        /// </summary>
        public bool IsClusterProvider(Tile tile)
        {
            return RootClusterProvider != null && RootClusterProvider.Tile == tile;
        }

        /// <summary>
        /// The cluster's tiles in the order they are collected (by their collection delay).
        /// </summary>
        public IEnumerable<Tile> SortedTiles => clusterElements?.OrderBy(elem => elem.CollectionDelay).Select(elem => elem.Tile) ?? Enumerable.Empty<Tile>();

        /// <summary>
        /// The first tile in this cluster.
        /// </summary>
        public Tile FirstTile
        {
            get => firstTileElement?.Tile;
            set => firstTileElement = new ClusterElement { Tile = value };
        }

        /// <summary>
        /// The <see cref="Tile"/>s in the cluster that were provided with 
        /// <see cref="IClusterElement.ShowHighlight"/> == true.
        /// </summary>
        public IEnumerable<Tile> HighlightedTilesInCluster
        {
            get => clusterElements?.Where(elem => elem.ShowHighlight).Select(elem => elem.Tile);
        }

        /// <summary>
        /// The <see cref="Engine.Time"/> delay used in this <see cref="Cluster"/>.
        /// </summary>
        public Time ClusterDelay { get; private set; }

        /// <summary>
        /// Time in milliseconds when the <see cref="Cluster"/> was created(Environment.TickCount).
        /// </summary>
        public int CreatedAt { get; private set; }

        /// <summary>
        /// The maximum delay to collect a <see cref="IClusterElement"/> in this <see cref="Cluster"/>.
        /// 
        /// NOTE: this is updated each time a <see cref="IClusterElement"/> is added to this
        /// <see cref="Cluster"/>. While
        /// new <see cref="IClusterElement"/>s are added, this value also updates. This value
        /// is updated only while the <see cref="Cluster"/> hasn't been collected yet.
        /// </summary>
        public Time CurrentMaxDelay { get; private set; }

        /// <summary>
        /// Called when at least a <see cref="Tile"/> is replaced.
        /// </summary>
        public Action<Tile> OnElementReplaced { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Cluster"/> class.
        /// </summary>
        /// <param name="clusterDelay">Delay between tile collections in the cluster. 
        /// The delay is based on distance. The distance unit is the tile size.</param>
        /// <param name="providerType">The provider type.</param>
        /// <param name="firstTile">The first tile.</param>
        public Cluster(Time clusterDelay, ClusterProviderType providerType, Tile firstTile = null)
        {
            // FirstTile always wraps the value in a new ClusterElement, even a null tile. That
            // element is never put in clusterElements, so it never counts towards Count or the max
            // delay.
            ClusterDelay = clusterDelay;
            ProviderType = providerType;
            FirstTile = firstTile;
            // Milliseconds from Environment.TickCount. The copy constructor overwrites this with
            // the source's value.
            CreatedAt = Environment.TickCount;
        }

        /// <summary>
        /// An empty cluster with no delay.
        /// </summary>
        public Cluster()
            : this(Time.Zero, default(ClusterProviderType))
        {
        }

        /// <summary>
        /// The power the cluster's powerup needs.
        /// </summary>
        public int PowerupPower { get; set; }

        /// <summary>
        /// True once <see cref="UpdateClusterTileTypesListStorage"/> has stored the tile types.
        /// </summary>
        public bool ClusterTileTypesListStorageIsCreated => clusterTileTypesListStorage != null;

        /// <summary>
        /// The types of the cluster's tiles as last stored; empty until they are stored.
        /// </summary>
        public ICollection<ObjectType> ClusterTileTypesListStorage => clusterTileTypesListStorage ?? new HashSet<ObjectType>();

        /// <summary>
        /// Stores the types of the tiles now in the cluster.
        /// </summary>
        public void UpdateClusterTileTypesListStorage()
        {
            clusterTileTypesListStorage = new HashSet<ObjectType>(TilesInCluster?.Select(tile => tile.type) ?? Enumerable.Empty<ObjectType>());
        }

        public PowerupState GetState()
        {
            return state;
        }

        /// <summary>
        /// A cluster with at least one element.
        /// </summary>
        public bool IsValid()
        {
            return Count > 0;
        }

        public bool Contains(Tile tile)
        {
            return TilesInCluster?.Contains(tile) ?? false;
        }

        /// <summary>
        /// True when the ball's tile is in the cluster; the answer is kept until
        /// <see cref="ResetHasBallCache"/>.
        /// </summary>
        public bool HasBall(Tile ballTile)
        {
            if (ballTile == null)
            {
                return false;
            }

            if (!hasBallCache.TryGetValue(ballTile, out bool hasBall))
            {
                hasBall = Contains(ballTile);
                hasBallCache[ballTile] = hasBall;
            }

            return hasBall;
        }

        public void ResetHasBallCache()
        {
            hasBallCache.Clear();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Cluster"/> class.
        /// </summary>
        /// <param name="clusterToCopy">The cluster to copy.</param>
        public Cluster(Cluster clusterToCopy)
            : this(clusterToCopy.ClusterDelay, clusterToCopy.ProviderType)
        {
            // Keeps the source's creation time, so the copy counts as the same age as the
            // original.
            CreatedAt = clusterToCopy.CreatedAt;
            // The set is new, so adding or removing on the copy leaves the source's set unchanged.
            // The element objects are still shared, so changing a delay on one changes it on both.
            clusterElements = clusterToCopy.clusterElements != null
                ? new HashSet<IClusterElement>(clusterToCopy.clusterElements)
                : null;
            firstTileElement = clusterToCopy.firstTileElement;
            // Recomputed from the copied elements. A null set resets the max delay to 0.
            UpdateMaxDelay();
        }

        /// <summary>
        /// Removes a <see cref="IClusterElement"/> from this <see cref="Cluster"/>.
        /// </summary>
        /// <param name="tileToRemove">The tile to remove.</param>
        public void RemoveTileFromCluster(Tile tileToRemove)
        {
            // Only the first element holding this tile is removed. It is a no-op when the tile is
            // absent or no element was ever added. CurrentMaxDelay is not recomputed here.
            var clusterElementToRemove = clusterElements?.FirstOrDefault(clusterElem => clusterElem.Tile == tileToRemove);

            if (clusterElementToRemove != null)
            {
                clusterElements.Remove(clusterElementToRemove);
                tileToRemove?.Clusters.Remove(this);
            }
        }

        /// <summary>
        /// Adds a list of <see cref="Tile"/>s to this <see cref="Cluster"/>. Each <see cref="Tile"/>
        /// will be on their own <see cref="ITileLayer"/>.
        /// </summary>
        /// <param name="newTiles"></param>
        /// <param name="showHighlight"></param>
        public void AddEachToNewLayer(IEnumerable<Tile> newTiles, Func<Tile, bool> showHighlight = null)
        {
            foreach (var tile in newTiles)
            {
                AddElement(new ClusterElement { Tile = tile, ShowHighlight = showHighlight?.Invoke(tile) ?? false });
            }
        }

        /// <summary>
        /// Adds a <see cref="IClusterElement"/> to this <see cref="Cluster"/>.
        /// </summary>
        /// <param name="clusterElement"></param>
        public void AddElement(IClusterElement clusterElement)
        {
            // Mutates the caller's element. A zero or negative delay becomes ClusterDelay, e.g. 0
            // with ClusterDelay 0.1 gives 0.1, while 0.25 stays 0.25.
            clusterElement.CollectionDelay = clusterElement.CollectionDelay <= 0 ? ClusterDelay : clusterElement.CollectionDelay;

            if (clusterElements == null)
            {
                clusterElements = new HashSet<IClusterElement>();
            }

            // Gather the delay for this element
            clusterElements.Add(clusterElement);

            // The tile knows the clusters that hold it.
            if (clusterElement.Tile != null && !clusterElement.Tile.Clusters.Contains(this))
                clusterElement.Tile.Clusters.Add(this);

            // Determine max delay
            UpdateMaxDelay();
        }

        /// <summary>
        /// Scales the collection delay of all child cluster elements to scale value.
        /// </summary>
        /// <param name="scale">The scale value .</param>
        public void ScaleCollectionDelayWith(float scale)
        {
            // Changes only the element delays, e.g. 0.2 scaled by 0.5 gives 0.1. CurrentMaxDelay
            // keeps its old value until the next AddElement.
            clusterElements?.ForEach(clusterElement => clusterElement.CollectionDelay *= scale);
        }

        /// <inheritdoc />
        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        /// An enumerator that can be used to iterate through the collection.
        /// </returns>
        public IEnumerator<IClusterElement> GetEnumerator()
            => (clusterElements ?? Enumerable.Empty<IClusterElement>()).GetEnumerator();

        /// <inheritdoc />
        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>
        /// An <see cref="IEnumerator" /> object that can be used to iterate through the collection.
        /// </returns>
        IEnumerator IEnumerable.GetEnumerator()
            => GetEnumerator();

        /// <summary>
        /// Null set gives 0. An empty set keeps the previous value. Otherwise it takes the largest
        /// element delay.
        /// </summary>
        private void UpdateMaxDelay()
        {
            if (clusterElements == null)
            {
                CurrentMaxDelay = 0f;
                return;
            }

            if (clusterElements.Count == 0) // Leave max delay as it is if there is nothing to collect.
            {
                return;
            }

            // Example: delays 0.1, 0.3 and 0.2 give a CurrentMaxDelay of 0.3.
            CurrentMaxDelay = clusterElements.Max(clusterElem => clusterElem.CollectionDelay);
        }

        /// <summary>
        /// The particles a character's skill plays for this cluster, and the highlight it puts on the cluster's tiles.
        /// </summary>
        public string SkillParticlesTemplateName { get; set; }

        public string SkillTileHighlightTemplateName { get; set; }

        /// <summary>
        /// What runs once the cluster's skill animation reaches it.
        /// </summary>
        public Action Callback { get; set; }

        public void RunCallback() => Callback?.Invoke();

        private bool clusterScoreNeedsRefresh = true;

        /// <summary>
        /// True until the cluster's score is computed (the AI agents compute it when they rank
        /// the possible clusters).
        /// </summary>
        public bool ClusterScoreNeedsRefresh => clusterScoreNeedsRefresh;

        /// <summary>
        /// The score last computed by ComputeClusterScore.
        /// </summary>
        public float ClusterScore { get; private set; }

        /// <summary>
        /// The cluster's score: its size, as the AI's cluster size feature reads it.
        /// </summary>
        public float ComputeClusterScore() => Count;

        /// <summary>
        /// The first tile of the cluster that is a T; null when none is.
        /// </summary>
        public T GetFirstComponent<T>() where T : class => TilesInCluster.OfType<T>().FirstOrDefault();
    }
}
